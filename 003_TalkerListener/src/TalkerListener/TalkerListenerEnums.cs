/*
 * Named indices: EErrorEnum into CTalkerListenerDefines.s_strErrorMessagesArray, EImageListEnum
 * into the form's imageListResource.
 */
namespace TalkerListener
{
    internal enum EErrorEnum
    {
        eErrorNoInstrumentOpen = 1,
        eErrorInvalidHexEntry = 3,
        eErrorScriptNotValid = 4,
        eErrorUnableToPerformOperation = 5,
        eErrorUnableToPerformCommandOperation = 6,
        eErrorPrintFailed = 7
    }

    internal enum EImageListEnum
    {
        eImageListSuccess = CTalkerListenerDefines.GREEN_ICON,
        eImageListError = CTalkerListenerDefines.RED_ICON
    }
}
