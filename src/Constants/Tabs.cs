/*
 * The three tabs Main, News and Nws, valued 0, 1 and 2.
 */
namespace MELLERIX.Constants
{
    public enum Tabs
    {
        Main,
        News,
        Nws
    }
}
