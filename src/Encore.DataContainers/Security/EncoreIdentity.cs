using System.Security.Principal;

namespace Encore.DataContainers.Security
{
    /// <summary>
    /// Identity of the caller: user name and the company the user works for.
    /// </summary>
    public class EncoreIdentity : IIdentity
    {
        public EncoreIdentity(string userName, int companyId)
        {
            Name = userName ?? string.Empty;
            CompanyId = companyId;
        }

        public string Name { get; private set; }

        public int CompanyId { get; private set; }

        public string AuthenticationType
        {
            get { return "Encore"; }
        }

        public bool IsAuthenticated
        {
            get { return Name.Length > 0; }
        }
    }
}
