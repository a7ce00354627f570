/*
 * Holds a patient's policy details together with the plan passed to its constructor, which stores
 * that reference without checking it for null.
 */
namespace Encore.DataContainers.Insurance
{
    /// <summary>
    /// A patient's policy with an insurance plan.
    /// </summary>
    public class InsurancePolicy
    {
        public InsurancePolicy(InsurancePlan insurancePlan)
        {
            InsurancePlan = insurancePlan;
        }

        public InsurancePlan InsurancePlan { get; set; }

        public string GroupId { get; set; }

        public string HolderName { get; set; }

        public string PolicyId { get; set; }

        public string RelationshipToHolder { get; set; }
    }
}
