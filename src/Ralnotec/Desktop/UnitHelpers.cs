/*
 * Converts lengths kept in millimetres into the displacement and position units chosen in
 * application settings, and formats them as text. The settings are read on every call, so a
 * changed setting applies to the next call without any reset. An unknown displacement unit is
 * always logged and raised as an ApplicationException. An unknown position unit is never raised:
 * it quietly gives 0.0 or an empty string. Degrees can only be worked out against a maximum
 * position, which is why the one-argument position string overload refuses them.
 */
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Desktop.Properties;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop
{
    public static class UnitHelpers
    {
        /// <summary>
        /// Scales by the current displacement setting, for example 0.5 mm becomes 500 µm, or 0.5 ×
        /// 39.3701 ≈ 19.685 mil.
        /// </summary>
        public static double MillimetresToDisplacement(double millimetres)
        {
            var displacement = 0.0;

            // The setting is stored as an int and cast here, so any int that is not a defined
            // member reaches the default branch.
            var displacementUnits = (EDisplacementUnits)Settings.Default.DisplacementUnits;

            switch (displacementUnits)
            {
                case EDisplacementUnits.Millimetres:
                    displacement = millimetres;
                    break;
                case EDisplacementUnits.Micrometres:
                    displacement = millimetres * 1000;
                    break;
                case EDisplacementUnits.Mils:
                    displacement = millimetres * 39.3701;
                    break;
                default:
                    var err = "Unexpected Displacement Unit Type: " +
                              (int)displacementUnits;
                    ErrorLogger.Instance.WriteLogEntry(err);
                    throw new System.ApplicationException(err);
            }

            return displacement;

        }

        /// <summary>
        /// Label for the current displacement setting, such as "µm"; an unknown setting logs and
        /// throws, as in DisplacementUnitsToString.
        /// </summary>
        public static string DisplacementUnits
        {
            get
            {
                return DisplacementUnitsToString(
                    (EDisplacementUnits)Settings.Default.DisplacementUnits);
            }
        }

        /// <summary>
        /// Maps a displacement unit to its short label; any undefined value is logged and thrown
        /// rather than given a blank label.
        /// </summary>
        public static string DisplacementUnitsToString(EDisplacementUnits dunits)
        {
            string result;
            switch (dunits)
            {
                case EDisplacementUnits.Millimetres:
                    result = "mm";
                    break;
                case EDisplacementUnits.Micrometres:
                    result = "µm";
                    break;
                case EDisplacementUnits.Mils:
                    result = "mil";
                    break;
                default:
                    var err = "Unexpected error: Displacement Unit setting = " +
                              (int)dunits + "[DisplayDisplacementUnits]";
                    ErrorLogger.Instance.WriteLogEntry(err);
                    throw new System.ApplicationException(err);
            }

            return result;
        }
        
        /// <summary>
        /// Precision follows the unit: mm to three decimals, µm as whole numbers, mil to two
        /// decimals; e.g. 0.12345 mm gives "123" in µm and "4.86" in mil, formatted with the
        /// current culture's decimal separator.
        /// </summary>
        public static string MillimetresToDisplacementStringNoUnits(double millimetres)
        {
            var displacement = MillimetresToDisplacement(millimetres);

            // Read again here, so the format picked must match the unit MillimetresToDisplacement
            // just used; both come from the same setting.
            var displacementUnits = (EDisplacementUnits)Settings.Default.DisplacementUnits;

            string result;
            switch (displacementUnits)
            {
                case EDisplacementUnits.Millimetres:
                    result = displacement.ToString("F3");
                    break;
                case EDisplacementUnits.Micrometres:
                    result = displacement.ToString("F0");
                    break;
                case EDisplacementUnits.Mils:
                    result = displacement.ToString("F2");
                    break;
                default:
                    var err = "Unexpected Displacement Unit Type: " +
                              (int)displacementUnits;
                    ErrorLogger.Instance.WriteLogEntry(err);
                    throw new System.ApplicationException(err);
            }
            return result;
        }

        /// <summary>
        /// Appends a space and the unit label, e.g. 0.5 mm with Micrometres set gives "500 µm".
        /// </summary>
        public static string MillimetresToDisplacementString(double millimetres)
        {
            return (MillimetresToDisplacementStringNoUnits(millimetres)) + " " + DisplacementUnits;
        }

        /// <summary>
        /// Uses the current position unit setting; maxPositionMillimetres only matters when that
        /// setting is Degrees.
        /// </summary>
        public static double MillimetresToPosition(double millimetres, double maxPositionMillimetres)
        {
            var positionUnits = (EPositionUnits)Settings.Default.PositionUnits;
            return MillimetresToPosition(millimetres, maxPositionMillimetres, positionUnits);

        }
        /// <summary>
        /// Degrees treat maxPositionMillimetres as one full turn: 25 mm of a 100 mm maximum gives
        /// 90.0; inches use 25.4 × 0.0393701 ≈ 1.0. A zero maximum in Degrees gives Infinity, or
        /// NaN for zero millimetres, with no exception.
        /// </summary>
        public static double MillimetresToPosition(double millimetres, double maxPositionMillimetres, EPositionUnits positionDisplayUnits)
        {
            var position = 0.0;

            switch (positionDisplayUnits)
            {
                case EPositionUnits.Millimetres:
                    position = millimetres;
                    break;
                case EPositionUnits.Degrees:
                    position = (millimetres / maxPositionMillimetres) * 360.0;
                    break;
                case EPositionUnits.Inches:
                    position = millimetres * 0.0393701;
                    break;
            }

            return position;
        }

        /// <summary>
        /// Decided only by the displacement setting, not the position setting: true for mm and µm,
        /// false for mils, and an unknown value logs and throws.
        /// </summary>
        public static bool UsingMetricUnits
        {
            get
            {
                var result = false;
                var displacementUnits = (EDisplacementUnits)Settings.Default.DisplacementUnits;

                switch (displacementUnits)
                {
                    case EDisplacementUnits.Millimetres:
                        result = true;
                        break;
                    case EDisplacementUnits.Micrometres:
                        result = true;
                        break;
                    case EDisplacementUnits.Mils:
                        result = false;
                        break;
                    default:
                        var err = "Unexpected Displacement Unit Type: " +
                                  (int)displacementUnits;
                        ErrorLogger.Instance.WriteLogEntry(err);
                        throw new System.ApplicationException(err);
                }

                return result;
            }
        }


        /// <summary>
        /// This overload passes 0 as the maximum, so Degrees would divide by zero; it is refused up
        /// front with a logged ApplicationException.
        /// </summary>
        public static string MillimetresToPositionString(double millimetres)
        {
            if (Settings.Default.PositionUnits == (int)EPositionUnits.Degrees)
            {
                var err = "Internal Error: Cannot display position in Degrees as no max Recording Position was supplied";
                ErrorLogger.Instance.WriteLogEntry(err);
                throw new System.ApplicationException(err);
            }

            // A zero maximum is harmless here because mm and inches never read it.
            return MillimetresToPositionString(millimetres, 0);
        }
        public static string MillimetresToPositionString(double millimetres, double maxPositionMillimetres)
        {
            var positionUnits = (EPositionUnits)Settings.Default.PositionUnits;
            return MillimetresToPositionString(millimetres, maxPositionMillimetres, positionUnits);
        }
        /// <summary>
        /// mm and degrees get one decimal and inches three, e.g. 25.4 mm in Inches gives "1.000
        /// in"; an unknown unit leaves the result as "".
        /// </summary>
        public static string MillimetresToPositionString(double millimetres, double maxPositionMillimetres, EPositionUnits positionDisplayUnits)
        {
            var position = MillimetresToPosition(millimetres, maxPositionMillimetres, positionDisplayUnits);

            string result = "";
            switch (positionDisplayUnits)
            {
                case EPositionUnits.Millimetres:
                    result = position.ToString("F1") + " " + GetPositionUnitString(positionDisplayUnits);
                    break;
                case EPositionUnits.Degrees:
                    result = position.ToString("F1") + " " + GetPositionUnitString(positionDisplayUnits);
                    break;
                case EPositionUnits.Inches:
                    result = position.ToString("F3") + " " + GetPositionUnitString(positionDisplayUnits);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Label for whatever position unit is currently set.
        /// </summary>
        public static string GetPositionUnitString()
        {
            return GetPositionUnitString((EPositionUnits)Settings.Default.PositionUnits);
        }

        /// <summary>
        /// Unlike the displacement labels, an unknown position unit returns "" instead of throwing.
        /// </summary>
        public static string GetPositionUnitString(EPositionUnits positionDisplayUnits)
        {
            string result = "";
            switch (positionDisplayUnits)
            {
                case EPositionUnits.Millimetres:
                    result = "mm";
                    break;
                case EPositionUnits.Degrees:
                    result = "deg";
                    break;
                case EPositionUnits.Inches:
                    result = "in";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Inverse of MillimetresToDisplacement, but it takes the unit explicitly rather than from
        /// settings: 500 µm gives 0.5 mm and 19.685 mil gives about 0.5 mm.
        /// </summary>
        public static double DisplacementToMillimetres(double displacement, EDisplacementUnits units)
        {
            var millimetres = 0.0;

            switch (units)
            {

                case EDisplacementUnits.Millimetres:
                    millimetres = displacement;
                    break;
                case EDisplacementUnits.Micrometres:
                    millimetres = displacement / 1000.0;
                    break;
                case EDisplacementUnits.Mils:
                    millimetres = displacement / 39.3701;
                    break;
                default:
                    var err = "Unexpected Displacement Unit Type: " +
                              (int)units;
                    ErrorLogger.Instance.WriteLogEntry(err);
                    throw new System.ApplicationException(err);
            }
            return millimetres;
        }
    }

}
