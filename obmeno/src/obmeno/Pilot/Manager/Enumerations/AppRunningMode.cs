/*
 * Startup modes: None exits, Default starts hidden, Debug shows the console window.
 */
namespace obmeno.Pilot.Manager.Enumerations
{
    public enum AppRunningMode
    {
        Default,
        None,
        Debug,
    }
}
