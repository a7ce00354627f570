using System;

namespace Encore.DAL.Interface.PatientTherapyData
{
    /// <summary>
    /// Data access used when a patient's data are recalculated (converted).
    /// </summary>
    public interface IPatientRecalculationDataAccess
    {
        void DeleteInteraction(Guid interactionGuid, string userName, int companyId);

        void MoveInteractionReminder(Guid fromInteractionGuid, int toInteractionId, int companyId);
    }
}
