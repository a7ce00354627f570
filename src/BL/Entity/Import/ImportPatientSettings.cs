/*
 * Turns a patient's imported setting records into entity settings at patient level, then saves
 * them under a given patient ID. The constructor builds the whole set up front, so a bad setting
 * definition fails before anything is saved. Execute then re-stamps every setting with the final
 * patient ID and saves them in one call.
 */
using System;
using System.Collections.Generic;
using Encore.DataContainers.Entity;
using Encore.EDI.DataContainers.Types.People;

namespace Encore.BL.Entity
{
    public class ImportPatientSettings
    {
        AppConfigFacade _appConfigFacade;
        EntitySettings _entitySettings;

        public EntitySettings PatientEntitySettings { get { return _entitySettings; } }

        /// <summary>
        /// The patientID given here is provisional; Execute overwrites it on every setting before
        /// saving.
        /// </summary>
        public ImportPatientSettings(IList<PatientDTSetting> patientSettings, Int32 patientID)
        {
            _appConfigFacade = AppConfigFacade.Factory();
            _entitySettings = PopulatePatientSettings(patientID, patientSettings);           
        }

        public void Execute(int patientID)
        {
            try
            {
                foreach(EntitySetting setting in _entitySettings)
                {
                    setting.SetEntityId(patientID);
                }
                // All settings are saved in a single call after every one has been re-stamped.
                _appConfigFacade.SaveEntitySettings(_entitySettings);
            }
            catch
            {
                throw;
            }
        }

        private EntitySettings PopulatePatientSettings(int patientID, IList<PatientDTSetting> patientSettings)
        {            
            EntitySettings entitySettings= new EntitySettings();
            foreach(PatientDTSetting dto in patientSettings)
            {
                try
                {
                    entitySettings.AddNewEntitySetting(dto.SettingValue, patientID, EntitySettingDefinitions.GetDefinitionById(dto.SettingDefinitionId), EntityHierarchyLevel.Patient);
                }
                catch (System.Exception ex)
                {
                    // Any failure building one setting, such as an unknown definition ID, stops
                    // the whole build and reports that setting's definition ID.
                    throw new Encore.Exception.EncoreNetException("Invalid patient setting encountered SettingID: " + dto.SettingDefinitionId.ToString(), ex);
                }
            }
            return entitySettings;
        }
          
    }
}
