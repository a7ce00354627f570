/*
 * Links downloads to prescriptions during a bulk import. The constructor takes the links and
 * context, and gets the bulk-import facade and EDI import data access from the DI container.
 * Execute goes through each link and turns its download GUID and prescription GUID into internal
 * IDs through the facade. When both IDs are found, it stores the pair through the data access. A
 * failed link is logged, clears the success flag and does not stop the loop, so callers read
 * AllDownloadPrescriptionLinksSuccessful after Execute returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using Encore.EDI.DataContainers;
using Encore.EDI.DataContainers.Types.DeviceData;
using Encore.Logger;
using Encore.DataContainers.Security;
using Encore.DAL.Interface.EDIBulkImport;
using Encore.DI;
using Encore.DataContainers;
using Encore.BulkImport;


namespace Encore.BL.Entity
{	
	/// <summary>
	/// ImportDownloadPrescriptionLinks adds download-prescription links.
	/// </summary>
	public class ImportDownloadPrescriptionLinks : IExecute
	{
		#region Member Variables

        /// <summary>
        /// Links to process, held by reference as passed in; Execute reads the list but never
        /// changes it.
        /// </summary>
        private IList<DownloadPrescriptionLinkDT> _downloadRxLinks;
        private string _userName;
        /// <summary>
        /// Resolves import GUIDs to internal IDs; the constructor creates it once and each link in
        /// Execute reuses it.
        /// </summary>
        private BulkImportFacade _bulkImportFacade;

        /// <summary>
        /// Writes each resolved link; resolved by the "EDIImportDataAccess" key, so the cast throws
        /// if the container registers a different type.
        /// </summary>
        private IEDIImportDataAccess _iEdiImportDataAccess;
        private int _companyID;

        /// <summary>
        /// Set to true at the start of each Execute and cleared by any failed link, so it reflects
        /// only the most recent run.
        /// </summary>
        private bool _allDownloadRxLinksSuccessful;

        #endregion
		
		#region Construction / Dispose
		
        /// <summary>
        /// Constructor of the ImportDownloadPrescriptionLinks
        /// </summary>
        /// <param name="downloadRxLinks">The download-prescription links to add</param>
        /// <param name="patientId">The patient id</param>
        /// <param name="userName">The performing user</param>
        /// <param name="companyID">The company id</param>
		public ImportDownloadPrescriptionLinks(IList<DownloadPrescriptionLinkDT> downloadRxLinks, int patientId, string userName, int companyID)
		{
			_downloadRxLinks = downloadRxLinks;
            _patientID = patientId;
            _userName = userName;
            _companyID = companyID;
            _bulkImportFacade = BulkImportFacade.Factory();

            _iEdiImportDataAccess = (IEDIImportDataAccess)DIContext.GetObject("EDIImportDataAccess");
		}
		
		#endregion
		
		#region Properties

        public IList<DownloadPrescriptionLinkDT> DownloadPrescriptionLinks
        {
            get
            {
                return _downloadRxLinks;
            }
        }

        /// <summary>
        /// The -1 initializer runs before the constructor body, which always overwrites it with the
        /// patientId argument.
        /// </summary>
        private int _patientID = -1;
        public int PatientID
        {
            get
            {
                return _patientID;
            }
            set
            {
                _patientID = value;
            }
        }

        public string UserName
        {
            get 
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        public int CompanyID
        {
            get 
            {
                return _companyID;
            }
            set
            {
                _companyID = value;
            }
        }

        /// <summary>
        /// Read-only result of the last Execute; false means at least one link could not be
        /// resolved or stored.
        /// </summary>
        public bool AllDownloadPrescriptionLinksSuccessful
        {
            get
            {
                return _allDownloadRxLinksSuccessful;
            }
        }
		#endregion

        #region Public Methods

		/// <summary>
		/// Execute adds download-prescription links.
		/// </summary>
        public void Execute()
        {
            // The flag is reset before the null check, so a null link list counts as a fully
            // successful run.
            _allDownloadRxLinksSuccessful = true;

            // The cast sits outside the per-link try, so an identity that is not an EncoreIdentity
            // throws out of Execute before any link is processed.
            EncoreIdentity serverIdentity = (EncoreIdentity)Thread.CurrentPrincipal.Identity;

            if (_downloadRxLinks == null)
                return;

            foreach (DownloadPrescriptionLinkDT dwLink in _downloadRxLinks)
            {
                // Each link has its own try, so one failing link is logged and the loop moves on
                // to the next.
                try
                {
                    int downloadInteractionId = this._bulkImportFacade.GetImportEntityEncoreAnywhereID(CompanyID, EntityType.Download, dwLink.DownloadGUID.ToString());
                    int rxInteractionId = this._bulkImportFacade.GetImportEntityEncoreAnywhereID(CompanyID, EntityType.Download, dwLink.PrescriptionGUID.ToString());
                    // A non-positive ID means the GUID did not resolve. For example, if the
                    // download resolves to 42 and the prescription to 0, nothing is stored, an
                    // error is logged and the flag becomes false.
                    if (downloadInteractionId > 0 && rxInteractionId > 0)
                    {
                        this._iEdiImportDataAccess.AddDownloadPrescriptionLink(downloadInteractionId, rxInteractionId, this._companyID, this._userName);
                    }
                    else
                    {
                        // The error context carries only the download GUID, trimmed, together with
                        // the server identity.
                        Log.LogError("Error adding download prescription link - Unable to get download interaction id or prescription interaction id " + ErrorInformation.Get(serverIdentity, EntityType.Download, dwLink.DownloadGUID.ToString().Trim()), MethodInfo.GetCurrentMethod().DeclaringType);
                        _allDownloadRxLinksSuccessful = false;
                    }
                }
                catch (System.Exception e)
                {
                    // Catches facade or data-access exceptions for this link; the exception's own
                    // type is passed to the logger as the source type.
                    Log.LogError("Error adding download prescription link - " + ErrorInformation.Get(serverIdentity, EntityType.Download, dwLink.DownloadGUID.ToString().Trim()), e, e.GetType());
                    _allDownloadRxLinksSuccessful = false;
                }
            }
        }
        #endregion
	}
	
}
