/*
 * Checks the text ErrorInformation.Get builds for log messages, from either an identity or a user
 * name and company id, plus an entity type and id. Each part present appears as "label : value",
 * parts are joined by ", ", and a full stop closes the text.
 */
using Encore.BL.Entity;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers;
using Xunit;

namespace Encore.Tests
{
    /// <summary>
    /// Error text for the log.
    /// </summary>
    public class ErrorInformationTests
    {
        [Fact]
        public void GetWithIdentityNamesUserCompanyAndEntity()
        {
            EncoreIdentity identity = new EncoreIdentity("jdoe", 42);

            string message = ErrorInformation.Get(identity, EntityType.Patient, "P-1");

            Assert.Equal("username : jdoe, company Id : 42, entity type : Patient, entity id : P-1.", message);
        }

        [Fact]
        public void GetWithoutIdentityOrEntityIdLeavesThePartsOut()
        {
            // Expected parts per case: a null identity drops the user and company; company id 0
            // drops the company; a null entity id drops the entity type as well as the id; if
            // nothing is left, the result is an empty string with no full stop.
            Assert.Equal("entity type : Office, entity id : O-1.", ErrorInformation.Get((EncoreIdentity)null, EntityType.Office, "O-1"));
            Assert.Equal("username : jdoe.", ErrorInformation.Get(new EncoreIdentity("jdoe", 0), EntityType.Office, null));
            Assert.Equal(string.Empty, ErrorInformation.Get((EncoreIdentity)null, EntityType.Office, string.Empty));
        }

        [Fact]
        public void GetByUserNameAndCompany()
        {
            Assert.Equal("username : jdoe, company Id : 7, entity type : User, entity id : U-9.", ErrorInformation.Get("jdoe", 7, EntityType.User, "U-9"));
            // An empty user name is left out like a null identity, and an empty entity id drops
            // the entity type, leaving only the company.
            Assert.Equal("company Id : 7.", ErrorInformation.Get(string.Empty, 7, EntityType.User, string.Empty));
        }
    }
}
