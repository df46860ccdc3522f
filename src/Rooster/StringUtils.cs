namespace Rooster
{
    public static class StringUtils {
        /// <summary>
        /// Seconds as "mm:ss"; 350 gives "05:50".
        /// </summary>
        public static string ConvertSecondToTimer(int second) {
            return string.Format("{0:00}:{1:00}", second / 60, second % 60);
        }
    }
}
