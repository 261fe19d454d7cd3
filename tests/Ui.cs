using System.Reflection;

namespace Tests
{
    /// <summary>
    /// Reaches the forms' own controls and handlers, which are private to them.
    /// </summary>
    static class Ui
    {
        const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, ANY).GetValue(owner);

        public static object Call(object owner, string name, params object[] args) => owner.GetType().GetMethod(name, ANY).Invoke(owner, args);
    }
}
