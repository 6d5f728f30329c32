/*
 * Three severity levels for a value, OK through Error, numbered 0 to 2.
 */
namespace Ralnotec.Desktop
{
    public enum eValueWarningLevel
    {
         OK,
         Warning,
         Error
    }
}
