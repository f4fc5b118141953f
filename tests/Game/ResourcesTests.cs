// Tests of the game's string resources (Properties/Resources.resx and Resources.de.resx) in both languages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xunit;

namespace Tests.Game
{
    public class ResourcesTests
    {
        // Every formatted key and the number of arguments its callers pass to String.Format.
        private const string FORMAT_ARGS =
            "levelIntro_msg_userDoodleOneBug:2 levelIntro_msg_userDoodleSeveralBugs:3 doodleCompleteDialog_title:1 " +
            "doodleCompleteDialog_msg_completionTime:1 doodleCompleteDialog_msg_newElements:1 savingUserDoodle_msg:1 " +
            "savingUserDoodle_msg_savingRecord:1 doodleLostDialog_msg:1 pauseDialog_msg_doodleTitle:4 " +
            "pauseDialog_msg_userCreatedDoodleTitle:3 notEnoughBugsDialog_msg:7 tooManyElements_msg:1 " +
            "tooManyElements_msg_afterCopy:1 tooManyBugs_msg_totalLimit:1 tooManyBugs_msg_totalLimit_afterCopy:1 " +
            "tooManyBugs_msg_limitedByTeleportCount:2 tooManyBugs_msg_limitedByTeleportCount_afterCopy:2 " +
            "tooManyTeleports_msg_totalLimit:1 tooManyTeleports_msg_totalLimit_afterCopy:1 " +
            "tooManyTeleports_msg_limitedByBugCount:2 tooManyTeleports_msg_limitedByBugCount_afterCopy:2 " +
            "doodleBrowser_msg_by:1 doodleBrowser_msg_locked:2 doodleBrowser_msg_record:2 " +
            "doodleBrowser_msg_reallyDeleteDoodle:1 doodleBrowser_msg_reallyDeleteDLCDoodle:2 " +
            "doodlePropertiesDialog_msg_manyElements:1 doodlePropertiesDialog_msg_manyBugs:1 " +
            "doodlePropertiesDialog_msg_manyTeleports:1 shareTopScoreDialog_msg_emailSubject:2 " +
            "shareTopScoreDialog_msg_emailBody:2 shareTopScoreDialog_msg_twitterMessage:2 " +
            "importExportMessage_msg_exportComplete:1 importExportMessage_msg_importComplete:1 " +
            "facebookWallPostDialog_msg_intro:1 facebookWallPostDialog_msg_facebookMessage:4 " +
            "saveWorker_errorLoadingDialog_msg:1 saveWorker_errorSavingDialog_msg:1";

        /// <summary>
        /// Loaded by assembly-qualified name with throwOnError true, so a missing type stops the
        /// class from initialising and fails every test.
        /// </summary>
        private static readonly Type sResources = Type.GetType("talvidor.Properties.Resources, YourDoodlesAreBugged", true);

        private static ResourceSet getSet(string culture)
        {
            // ResourceManager is read as a non-public static property, which is why reflection is
            // needed here.
            ResourceManager manager = (ResourceManager)sResources.GetProperty("ResourceManager", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);
            // An empty culture maps to the invariant, neutral resources. tryParents is false, so
            // the set holds only that culture's own entries: a key missing from the German file is
            // not filled in from the neutral one.
            ResourceSet set = manager.GetResourceSet(culture == "" ? CultureInfo.InvariantCulture : new CultureInfo(culture), true, false);
            Assert.NotNull(set);
            return set;
        }

        [Theory]
        [InlineData("")]
        [InlineData("de")]
        public void everyPropertyHasAValueInTheCulturesOwnFile(string culture)
        {
            ResourceSet set = getSet(culture);
            List<string> missing = new List<string>();
            foreach (PropertyInfo property in sResources.GetProperties(BindingFlags.NonPublic | BindingFlags.Static))
            {
                // Only string-typed properties are checked, which leaves out ResourceManager and
                // Culture. Null and empty both count as missing.
                if (property.PropertyType == typeof(string) && string.IsNullOrEmpty(set.GetString(property.Name)))
                    missing.Add(property.Name);
            }
            Assert.Empty(missing);
        }

        [Theory]
        [InlineData("")]
        [InlineData("de")]
        public void everyFormattedKeyAcceptsTheArgumentsItsCallersPass(string culture)
        {
            ResourceSet set = getSet(culture);
            Dictionary<string, int> argCounts = new Dictionary<string, int>();
            foreach (string entry in FORMAT_ARGS.Split(' '))
                argCounts[entry.Split(':')[0]] = int.Parse(entry.Split(':')[1]);
            // The intro texts levelIntro_msg_1 to levelIntro_msg_26 are each formatted with two
            // arguments.
            for (int i = 1; i <= 26; i++)
                argCounts["levelIntro_msg_" + i] = 2;
            List<string> failing = new List<string>();
            foreach (KeyValuePair<string, int> key in argCounts)
            {
                object[] args = new object[key.Value];
                for (int i = 0; i < args.Length; i++)
                    args[i] = "x" + i;
                // String.Format throws a FormatException for a placeholder index at or past the
                // argument count, and an ArgumentNullException when GetString returns null for an
                // absent key. Either one lists the key.
                try { string.Format(set.GetString(key.Key), args); }
                catch (Exception) { failing.Add(key.Key); }
            }
            // Assert.Empty reports the failing keys themselves, so one run shows all of them.
            Assert.Empty(failing);
        }
    }
}
