/*
 * Three severity levels, from notification to error, passed to ISimpleLogger's methods.
 */
namespace Synovex.Utilities
{
    public enum VerbosityLevel
    {
        SimpleNotification,
        WarningMessage,
        ErrorMessage
    }
}
