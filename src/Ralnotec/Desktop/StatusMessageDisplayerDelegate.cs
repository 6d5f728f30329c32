/*
 * A callback type that receives one status message string to display.
 */
namespace Ralnotec.Desktop
{
    public delegate void StatusMessageDisplayerDelegate(string message);
}
