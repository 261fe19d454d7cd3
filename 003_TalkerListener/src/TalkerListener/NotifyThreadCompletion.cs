/*
 * Declares a parameterless, void-returning delegate type for completion notifications.
 */
namespace TalkerListener
{
    public delegate void NotifyThreadCompletion();
}
