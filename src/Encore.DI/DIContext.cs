/*
 * Maps each object name to a factory lambda that builds the project's own class. GetObject looks
 * the name up and runs that factory, so every call returns a fresh instance and nothing is cached.
 * The table is built once when the type initializes and is never changed afterwards. A null or
 * unregistered name ends in an EncoreException instead of a null result.
 */
using System;
using System.Collections.Generic;
using Encore.CoreExceptions;

namespace Encore.DI
{
    /// <summary>
    /// Hands out a new instance of the project's own class for each object name the code asks for.
    /// </summary>
    public static class DIContext
    {
        /// <summary>
        /// Keys use the default case-sensitive string comparer, so "fosq" is not found. A duplicate
        /// key here would throw while the type initializes and make every call fail.
        /// "SecurityDataAccess" and "UserDataAccess" both build SecurityDataAccess.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> _objects = new Dictionary<string, Func<object>>
        {
            // name -> own class
            { "ShortFOSQ", () => new Encore.BL.ShortFOSQ.ShortFOSQ() },
            { "FOSQ", () => new Encore.BL.FOSQ.FOSQ() },
            { "ESS", () => new Encore.BL.ESS.ESS() },
            { "MaskPrescription", () => new Encore.BL.Prescription.MaskPrescription() },
            { "HumidifierPrescription", () => new Encore.BL.Prescription.HumidifierPrescription() },
            { "AccessoryPrescription", () => new Encore.BL.Prescription.AccessoryPrescription() },
            { "DeviceRxBO", () => new Encore.BL.Prescription.DeviceRxBO() },
            { "Equipment", () => new Encore.BL.Prescription.Equipment() },
            { "Notifications", () => new Encore.BL.Notification.Notifications() },
            { "NoteValidator", () => new Encore.BL.Validation.NoteValidator() },
            { "ContactValidator", () => new Encore.BL.Validation.ContactValidator() },
            { "PhoneInComplianceValidator", () => new Encore.BL.Validation.PhoneInComplianceValidator() },
            { "ComplianceVICValidator", () => new Encore.BL.Validation.ComplianceVICValidator() },
            { "ComplianceVIC90Validator", () => new Encore.BL.Validation.ComplianceVIC90Validator() },
            { "DALTransaction", () => new Encore.DAL.DALTransaction() },
            { "BulkImportDataAccess", () => new Encore.DAL.BulkImportDataAccess() },
            { "EntityDataAccess", () => new Encore.DAL.EntityDataAccess() },
            { "OfficeDataAccess", () => new Encore.DAL.OfficeDataAccess() },
            { "AppConfigDataAccess", () => new Encore.DAL.AppConfigDataAccess() },
            { "PersonDataAccess", () => new Encore.DAL.PersonDataAccess() },
            { "InteractionDataAccess", () => new Encore.DAL.InteractionDataAccess() },
            { "DeviceRxDataAccess", () => new Encore.DAL.DeviceRxDataAccess() },
            { "PatientDataAccess", () => new Encore.DAL.PatientDataAccess() },
            { "SecurityDataAccess", () => new Encore.DAL.SecurityDataAccess() },
            { "EDIImportDataAccess", () => new Encore.DAL.EDIImportDataAccess() },
            { "TherapyDeviceDataAccess", () => new Encore.DAL.TherapyDeviceDataAccess() },
            { "DeviceDefinitionDataAccess", () => new Encore.DAL.DeviceDefinitionDataAccess() },
            { "EDIExportDataAccess", () => new Encore.DAL.EDIExportDataAccess() },
            { "UserDataAccess", () => new Encore.DAL.SecurityDataAccess() },
            { "PatientRecalculationDataAccess", () => new Encore.DAL.PatientRecalculationDataAccess() },
        };

        /// <summary>
        /// Returns a new instance of the class registered under the given name.
        /// </summary>
        public static object GetObject(string name)
        {
            Func<object> create;
            // Null is tested first because Dictionary.TryGetValue throws ArgumentNullException for
            // a null key; this way both cases surface as EncoreException.
            if (name == null || !_objects.TryGetValue(name, out create))
            {
                // For a null name the concatenation leaves the message as "Unknown object name: "
                // with nothing after it.
                throw new EncoreException("Unknown object name: " + name);
            }

            // The factory runs on every call, so two calls with the same name give two separate
            // objects, typed as object for the caller to cast.
            return create();
        }
    }
}
