/*
 * Rounding direction choices. Nearest is the default value, 0.
 */
namespace Oblatix.ManicTime.Shared.TimeSheet
{
    public enum RoundingOption
    {
        Nearest,
        Up,
        Down
    }
}
