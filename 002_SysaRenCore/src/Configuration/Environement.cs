/*
 * Names three environments: Test, Pilote and Prod.
 */
namespace SysaRen.Core.Configuration
{
    public enum Environement
    {
        Test,
        Pilote,
        Prod
    }
}
