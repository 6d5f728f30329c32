/*
 * Distinguishes copy from cut; values start at 1, so 0 is unnamed.
 */
namespace Ralnotec.Desktop
{
    public enum ClipboardOperationType
    {
        Copy = 1,
        Cut = 2
    }
}
