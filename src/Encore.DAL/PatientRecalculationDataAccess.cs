/*
 * Deletes an interaction together with its dependent rows, or moves its reminder links, after
 * resolving the interaction GUID within a company through the interaction's patient.
 */
using System;
using Encore.DAL.Interface.PatientTherapyData;

namespace Encore.DAL
{
    /// <summary>
    /// Data access used when a patient's data are recalculated (converted): removing an interaction with everything
    /// stored for it, and moving the reminders an interaction answered to another interaction.
    /// </summary>
    public class PatientRecalculationDataAccess : IPatientRecalculationDataAccess
    {
        // The company's interaction with the GUID.
        private const string InteractionOfCompany = "SELECT i.Id FROM Interaction i JOIN Patient pa ON pa.Id = i.PatientId WHERE i.Guid = @p0 AND pa.CompanyId = @p1";

        private static readonly string[] _details = new string[]
        {
            "DELETE FROM PrescriptionSetting WHERE InteractionId = @p0",
            "DELETE FROM PrescriptionHistory WHERE InteractionId = @p0",
            "DELETE FROM DownloadPrescriptionLink WHERE DownloadInteractionId = @p0 OR PrescriptionInteractionId = @p0",
            "DELETE FROM Prescription WHERE InteractionId = @p0",
            "DELETE FROM QuestionnaireAnswer WHERE InteractionId = @p0",
            "DELETE FROM PatientContact WHERE InteractionId = @p0",
            "DELETE FROM PhoneInCompliance WHERE InteractionId = @p0",
            "DELETE FROM ComplianceVIC WHERE InteractionId = @p0",
            "DELETE FROM ComplianceVIC90 WHERE InteractionId = @p0",
            "DELETE FROM ReminderInteraction WHERE InteractionId = @p0",
            "DELETE FROM Interaction WHERE Id = @p0"
        };

        public void DeleteInteraction(Guid interactionGuid, string userName, int companyId)
        {
            object id = Database.Scalar(InteractionOfCompany, interactionGuid, companyId);
            // An unknown GUID, or one that belongs to another company's interaction, deletes
            // nothing.
            if (id != null)
            {
                foreach (string delete in _details)
                {
                    Database.Execute(delete, id);
                }
            }
        }

        public void MoveInteractionReminder(Guid fromInteractionGuid, int toInteractionId, int companyId)
        {
            // The subquery uses @p0 and @p1 from InteractionOfCompany, so the target id is
            // appended as @p2. With no matching interaction the subquery yields NULL and no row
            // changes.
            Database.Execute("UPDATE ReminderInteraction SET InteractionId = @p2 WHERE InteractionId = (" + InteractionOfCompany + ")",
                fromInteractionGuid, companyId, toInteractionId);
        }
    }
}
