/*
 * Default tween speed and duration, and the separator between tab path levels.
 */
namespace VelvaLin.TabSystem
{
    public static class TabConstants
    {
        public const float DEFAULT_VALUE_SPEED = 2f;
        public const float DEFAULT_VALUE_DURATION = 0.2f;
        public static readonly char[] TAB_PATH_SEPARATORS = { '/' };
    }
}
