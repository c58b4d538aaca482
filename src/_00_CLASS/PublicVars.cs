using System.Configuration;

namespace Calsaria._00_CLASS
{
    /// <summary>
    /// The current admin code and company name, from App.config.
    /// </summary>
    public static class PublicVars
    {
        public static string AdminCode = ConfigurationManager.AppSettings["AdminCode"];
        public static string CompanyTitle = ConfigurationManager.AppSettings["CompanyTitle"];
    }
}
