/*
 * Runs the import path end to end under one company. It sets the thread's identity, imports an
 * office, then a clinician linked to that office, then two patients linked to both, each with one
 * device prescription. Finally it lists the company's patients. The order matters because each
 * later entity refers to the earlier ones by their external GUIDs. Each step prints what came back
 * to the console.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using Encore.BL.Entity;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Import;
using Encore.EDI.DataContainers.Types.BusinessUnits;
using Encore.EDI.DataContainers.Types.Interaction;
using Encore.EDI.DataContainers.Types.People;

namespace Example
{
    /// <summary>
    /// Plays the caller's part (the EDI service): signs a user in, imports an office, a clinician and two patients
    /// with a device prescription, lists the patients and prints what came back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // A new company each run, so that the run starts from an empty company in Encore.db.
            int companyId = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond % 1000000000);
            // The company id above is whole seconds since year 1 taken modulo 10^9, so the int
            // cast never overflows, and two runs in the same second get the same id.
            // AppConfigFacade and DeviceFacade read the company from this identity, so it must be
            // set before any import.
            Thread.CurrentPrincipal = new GenericPrincipal(new EncoreIdentity("edi-service", companyId), new string[0]);

            // EntityId must be a GUID string, because the clinician and the patients parse it with
            // new Guid to refer to this office.
            Office office = new Office { EntityId = Guid.NewGuid().ToString(), OfficeName = "Riverside Home Care", OfficeType = OfficeType.Dealer, TimeZone = -5, Active = true };
            Print("office", CreateEntities.CreateOffices(new List<Office> { office }));

            // OfficeGuid is the office's external id set above, not the Encore GUID printed for
            // it.
            Clinician clinician = new Clinician { EntityId = Guid.NewGuid().ToString(), FirstName = "Dana", LastName = "Wells", OfficeGuid = new Guid(office.EntityId), Active = true };
            foreach (ImportedUserEntity user in CreateEntities.CreateClinicians(new List<Clinician> { clinician }))
            {
                Console.WriteLine("clinician {0} -> {1} ({2})", user.EntityId, user.EAGuid, user.Username);
            }

            // Both patients share the office and the clinician, and Patient gives each one a fresh
            // GUID and one prescription.
            List<PatientDT> patients = new List<PatientDT> { Patient("Ada", "Moss", office, clinician), Patient("Ben", "Lowe", office, clinician) };
            // The company id and the user name match the identity set at the start.
            Print("patient", CreateEntities.CreatePatients(patients, companyId, "edi-service", 1));

            List<PatientListItem> patientList = new List<PatientListItem>();
            // The list is passed in empty and read afterwards, so GetEntityList fills it with the
            // company's patients in the Version1 list format.
            EntityFacade.Factory().GetEntityList(companyId, EntityType.Patient, patientList, EncoreListItemSerializationVersion.Version1);
            foreach (PatientListItem patient in patientList)
            {
                Console.WriteLine("listed patient {0} {1} ({2}), office {3}", patient.FirstName, patient.LastName, patient.PatientGuid, patient.OfficeGuid);
            }
        }

        /// <summary>
        /// Builds a 2.x patient that carries one device prescription; for "Moss" the serial number
        /// becomes "PMOSS".
        /// </summary>
        private static PatientDT Patient(string firstName, string lastName, Office office, Clinician clinician)
        {
            PatientDT patient = new PatientDT
            {
                EntityId = Guid.NewGuid().ToString(),
                EDIDataSource = EDIDataSourceType.Type2x,
                FirstName = firstName,
                LastName = lastName,
                PatientActive = true,
                OfficeGUID = new Guid(office.EntityId),
                ClinicianGUID = new Guid(clinician.EntityId)
            };
            // InteractionTime is today's UTC date at midnight, while LastUpdate keeps the full UTC
            // time.
            DevicePrescription2DT prescription = new DevicePrescription2DT
            {
                EntityId = Guid.NewGuid().ToString(),
                EDIDataSource = EDIDataSourceType.Type2x,
                InteractionTime = DateTime.UtcNow.Date,
                LastUpdate = DateTime.UtcNow,
                Device = "REMstarPro",
                SerialNumber = "P" + lastName.ToUpperInvariant()
            };
            // ValueType must be "Int32", "Decimal" or "String", the only names
            // MapDevicePrescription2 accepts; "10.5" is parsed with the invariant culture to the
            // decimal 10.5.
            prescription.Settings.Add(new DeviceRxSettingDT { SettingId = "Mode", Value = "ModeCPAP", ValueType = "String" });
            prescription.Settings.Add(new DeviceRxSettingDT { SettingId = "CPAP", Value = "10.5", ValueType = "Decimal" });
            patient.Interactions.Add(prescription);
            return patient;
        }

        /// <summary>
        /// Writes one line per imported entity, with its external id and the Encore GUID it was
        /// given.
        /// </summary>
        private static void Print(string kind, List<ImportedEntity> imported)
        {
            foreach (ImportedEntity entity in imported)
            {
                Console.WriteLine("{0} {1} -> {2}", kind, entity.EntityId, entity.EAGuid);
            }
        }
    }
}
