/*
 * Builds compliance containers with fixed field values, runs the VIC, VIC90 and phone-in mappers
 * on them, and checks the interaction data they produce. Each mapper is driven the same way: set
 * InteractionBase to a fresh interaction data object of the matching type, set the container, call
 * Execute, then cast InteractionBase back to read the result. The tests pin down which failures a
 * mapper lets through. A VIC check code or a phone-in checksum that does not match is kept as
 * given. Any other invalid field makes Execute throw EncoreException.
 */
using System;
using System.Security.Principal;
using System.Threading;
using Encore.BL.Entity;
using Encore.CoreExceptions;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using Encore.EDI.DataContainers.Types.Interaction;
using Xunit;

namespace Encore.Tests
{
    /// <summary>
    /// The compliance mappers (phone-in, VIC, VIC90) that the 2.x patient import rests on.
    /// </summary>
    public class ComplianceMapperTests
    {
        /// <summary>
        /// Builds a VIC container whose fields are fixed and valid apart from the check code passed
        /// in, so a test can vary only that one value.
        /// </summary>
        private static ComplianceVICDT VIC(string checkcode)
        {
            ComplianceVICDT container = new ComplianceVICDT();
            container.EntityId = "VIC-1";
            container.DaysMoreThan4Hours = 25;
            container.StartDateFromDevice = new DateTime(2026, 3, 1);
            container.ProvidedBy = "Patient";
            container.RecordedBy = "Clinician";
            container.Checkcode = checkcode;
            return container;
        }

        /// <summary>
        /// Runs the VIC mapper on one container. InteractionBase must hold a new
        /// ComplianceVICInteractionData before Execute, because the mapper fills that object and
        /// the caller casts it back.
        /// </summary>
        private static InteractionData MapVIC(ComplianceVICDT container)
        {
            MapComplianceVIC mapper = new MapComplianceVIC();
            mapper.InteractionBase = new ComplianceVICInteractionData();
            mapper.ComplianceVICContainer = container;
            mapper.Execute();
            return mapper.InteractionBase;
        }

        [Fact]
        public void VICIsMappedAndABadCheckcodeAloneIsTolerated()
        {
            // Check code: (25 * 31 + 60 * 7 + 2026) % 65536 = 3221 = 0x0C95
            ComplianceVICInteractionData data = (ComplianceVICInteractionData)MapVIC(VIC("0C95"));
            // The mapped fields are copied from the container, and the check code matching the
            // comment above comes through unchanged.
            Assert.Equal(25, data.DaysMoreThan4Hours);
            Assert.Equal("Patient", data.ProvidedBy);
            Assert.Equal("0C95", data.Checkcode);

            // "FFFF" does not match the expected 0C95, yet Execute still succeeds and keeps the
            // code as given, so a bad check code alone is tolerated.
            Assert.Equal("FFFF", ((ComplianceVICInteractionData)MapVIC(VIC("FFFF"))).Checkcode);

            // The same bad check code plus an empty ProvidedBy makes Execute throw. Only a check
            // code failure on its own is let through; another invalid field is not.
            ComplianceVICDT invalid = VIC("FFFF");
            invalid.ProvidedBy = string.Empty;
            Assert.Throws<EncoreException>(() => MapVIC(invalid));
        }

        /// <summary>
        /// Builds a VIC90 container with consistent counts: 28 compliant days in the best 30-day
        /// window, and 80 compliant days and 85 days with usage in the full range.
        /// </summary>
        private static ComplianceVIC90DT VIC90()
        {
            ComplianceVIC90DT container = new ComplianceVIC90DT();
            container.EntityId = "VIC90-1";
            container.StartDate = new DateTime(2026, 1, 1);
            container.EndDate = new DateTime(2026, 3, 31);
            container.Best30StartDate = new DateTime(2026, 2, 1);
            container.Best30EndDate = new DateTime(2026, 3, 2);
            container.Best30CompliantDays = 28;
            container.CompliantDays = 80;
            container.DaysWithUsage = 85;
            container.AverageTherapyHoursPerDay = 6.5;
            container.RangeAchieved = true;
            container.VIC90Code = "A1";
            container.AverageCode = "B2";
            container.ProvidedBy = "Patient";
            container.RecordedBy = "Clinician";
            return container;
        }

        [Fact]
        public void VIC90IsMappedOrRefused()
        {
            // A single mapper instance is used for both cases below, so its InteractionBase and
            // container are reassigned before the second Execute.
            MapComplianceVIC90 mapper = new MapComplianceVIC90();
            mapper.InteractionBase = new ComplianceVIC90InteractionData();
            mapper.ComplianceVIC90Container = VIC90();
            mapper.Execute();

            // The container's Best30CompliantDays, CompliantDays, DaysWithUsage and RangeAchieved
            // come out under differently named properties: the 30-day and 90-day period counts and
            // NinetyDayRangeAchieved.
            ComplianceVIC90InteractionData data = (ComplianceVIC90InteractionData)mapper.InteractionBase;
            Assert.Equal(28, data.CompliantDaysIn30DayPeriod);
            Assert.Equal(80, data.CompliantDaysIn90DayPeriod);
            Assert.Equal(85, data.DaysWithUsageIn90DayPeriod);
            Assert.True(data.NinetyDayRangeAchieved);

            // 91 compliant days, more than the 90-day period named on the output, must make
            // Execute throw. A fresh InteractionBase keeps the first run's result from being
            // reused.
            ComplianceVIC90DT invalid = VIC90();
            invalid.CompliantDays = 91;
            mapper.InteractionBase = new ComplianceVIC90InteractionData();
            mapper.ComplianceVIC90Container = invalid;
            Assert.Throws<EncoreException>(() => mapper.Execute());
        }

        /// <summary>
        /// Sets the thread principal before mapping, using an EncoreIdentity built from the
        /// arguments shown and no roles, so the phone-in mapper runs with a signed-in caller. The
        /// container is otherwise fixed; only total therapy hours and the checksum vary.
        /// </summary>
        private static PhoneInComplianceInteractionData MapPhoneIn(int therapyHours, int checksum)
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new EncoreIdentity("phonein", 23), new string[0]);
            PhoneInComplianceDT container = new PhoneInComplianceDT();
            container.EntityId = "PI-1";
            container.TherapyStartDate = new DateTime(2026, 1, 1);
            container.TotalBlowerHours = 100;
            container.TotalTherapyHours = therapyHours;
            container.TotalSessions4Hours = 20;
            container.Checksum = checksum;
            container.TherapyHours7DayAverage = 6.0;
            container.TherapyHours30DayAverage = 5.5;
            container.SessionsMoreThan4HoursIn7Days = 6;
            container.SessionsMoreThan4HoursIn30Days = 25;

            MapPhoneInCompliance mapper = new MapPhoneInCompliance();
            mapper.InteractionBase = new PhoneInComplianceInteractionData();
            mapper.PhoneInComplianceContainer = container;
            mapper.Execute();
            return (PhoneInComplianceInteractionData)mapper.InteractionBase;
        }

        [Fact]
        public void PhoneInIsMappedAndOnlyChecksumFailuresAreTolerated()
        {
            // 80 therapy hours against 100 blower hours, with checksum 200, maps cleanly and
            // copies the values.
            PhoneInComplianceInteractionData data = MapPhoneIn(80, 200);
            Assert.Equal(80, data.TotalTherapyHours);
            Assert.Equal(200, data.Checksum);
            Assert.Equal(6.0, data.TherapyHours7DayAverage);

            // Checksums 123 and 12345 differ from the 200 accepted for the same data, yet each is
            // kept unchanged, so a checksum mismatch alone is tolerated.
            Assert.Equal(123, MapPhoneIn(80, 123).Checksum);
            Assert.Equal(12345, MapPhoneIn(80, 12345).Checksum);
            // 120 therapy hours, more than the 100 total blower hours, makes Execute throw even
            // with its own checksum. This is not a checksum failure, so it is not tolerated.
            Assert.Throws<EncoreException>(() => MapPhoneIn(120, 240));
        }
    }
}
