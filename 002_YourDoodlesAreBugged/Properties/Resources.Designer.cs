#pragma warning disable 1591

namespace talvidor.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("talvidor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string _version
        {
            get
            {
                return ResourceManager.GetString("_version", resourceCulture);
            }
        }

        internal static string achievement_text_0
        {
            get
            {
                return ResourceManager.GetString("achievement_text_0", resourceCulture);
            }
        }

        internal static string achievement_text_1
        {
            get
            {
                return ResourceManager.GetString("achievement_text_1", resourceCulture);
            }
        }

        internal static string achievement_text_10
        {
            get
            {
                return ResourceManager.GetString("achievement_text_10", resourceCulture);
            }
        }

        internal static string achievement_text_11
        {
            get
            {
                return ResourceManager.GetString("achievement_text_11", resourceCulture);
            }
        }

        internal static string achievement_text_12
        {
            get
            {
                return ResourceManager.GetString("achievement_text_12", resourceCulture);
            }
        }

        internal static string achievement_text_13
        {
            get
            {
                return ResourceManager.GetString("achievement_text_13", resourceCulture);
            }
        }

        internal static string achievement_text_14
        {
            get
            {
                return ResourceManager.GetString("achievement_text_14", resourceCulture);
            }
        }

        internal static string achievement_text_15
        {
            get
            {
                return ResourceManager.GetString("achievement_text_15", resourceCulture);
            }
        }

        internal static string achievement_text_16
        {
            get
            {
                return ResourceManager.GetString("achievement_text_16", resourceCulture);
            }
        }

        internal static string achievement_text_17
        {
            get
            {
                return ResourceManager.GetString("achievement_text_17", resourceCulture);
            }
        }

        internal static string achievement_text_18
        {
            get
            {
                return ResourceManager.GetString("achievement_text_18", resourceCulture);
            }
        }

        internal static string achievement_text_19
        {
            get
            {
                return ResourceManager.GetString("achievement_text_19", resourceCulture);
            }
        }

        internal static string achievement_text_2
        {
            get
            {
                return ResourceManager.GetString("achievement_text_2", resourceCulture);
            }
        }

        internal static string achievement_text_20
        {
            get
            {
                return ResourceManager.GetString("achievement_text_20", resourceCulture);
            }
        }

        internal static string achievement_text_3
        {
            get
            {
                return ResourceManager.GetString("achievement_text_3", resourceCulture);
            }
        }

        internal static string achievement_text_4
        {
            get
            {
                return ResourceManager.GetString("achievement_text_4", resourceCulture);
            }
        }

        internal static string achievement_text_5
        {
            get
            {
                return ResourceManager.GetString("achievement_text_5", resourceCulture);
            }
        }

        internal static string achievement_text_6
        {
            get
            {
                return ResourceManager.GetString("achievement_text_6", resourceCulture);
            }
        }

        internal static string achievement_text_7
        {
            get
            {
                return ResourceManager.GetString("achievement_text_7", resourceCulture);
            }
        }

        internal static string achievement_text_8
        {
            get
            {
                return ResourceManager.GetString("achievement_text_8", resourceCulture);
            }
        }

        internal static string achievement_text_9
        {
            get
            {
                return ResourceManager.GetString("achievement_text_9", resourceCulture);
            }
        }

        internal static string achievement_title_0
        {
            get
            {
                return ResourceManager.GetString("achievement_title_0", resourceCulture);
            }
        }

        internal static string achievement_title_1
        {
            get
            {
                return ResourceManager.GetString("achievement_title_1", resourceCulture);
            }
        }

        internal static string achievement_title_10
        {
            get
            {
                return ResourceManager.GetString("achievement_title_10", resourceCulture);
            }
        }

        internal static string achievement_title_11
        {
            get
            {
                return ResourceManager.GetString("achievement_title_11", resourceCulture);
            }
        }

        internal static string achievement_title_12
        {
            get
            {
                return ResourceManager.GetString("achievement_title_12", resourceCulture);
            }
        }

        internal static string achievement_title_13
        {
            get
            {
                return ResourceManager.GetString("achievement_title_13", resourceCulture);
            }
        }

        internal static string achievement_title_14
        {
            get
            {
                return ResourceManager.GetString("achievement_title_14", resourceCulture);
            }
        }

        internal static string achievement_title_15
        {
            get
            {
                return ResourceManager.GetString("achievement_title_15", resourceCulture);
            }
        }

        internal static string achievement_title_16
        {
            get
            {
                return ResourceManager.GetString("achievement_title_16", resourceCulture);
            }
        }

        internal static string achievement_title_17
        {
            get
            {
                return ResourceManager.GetString("achievement_title_17", resourceCulture);
            }
        }

        internal static string achievement_title_18
        {
            get
            {
                return ResourceManager.GetString("achievement_title_18", resourceCulture);
            }
        }

        internal static string achievement_title_19
        {
            get
            {
                return ResourceManager.GetString("achievement_title_19", resourceCulture);
            }
        }

        internal static string achievement_title_2
        {
            get
            {
                return ResourceManager.GetString("achievement_title_2", resourceCulture);
            }
        }

        internal static string achievement_title_20
        {
            get
            {
                return ResourceManager.GetString("achievement_title_20", resourceCulture);
            }
        }

        internal static string achievement_title_3
        {
            get
            {
                return ResourceManager.GetString("achievement_title_3", resourceCulture);
            }
        }

        internal static string achievement_title_4
        {
            get
            {
                return ResourceManager.GetString("achievement_title_4", resourceCulture);
            }
        }

        internal static string achievement_title_5
        {
            get
            {
                return ResourceManager.GetString("achievement_title_5", resourceCulture);
            }
        }

        internal static string achievement_title_6
        {
            get
            {
                return ResourceManager.GetString("achievement_title_6", resourceCulture);
            }
        }

        internal static string achievement_title_7
        {
            get
            {
                return ResourceManager.GetString("achievement_title_7", resourceCulture);
            }
        }

        internal static string achievement_title_8
        {
            get
            {
                return ResourceManager.GetString("achievement_title_8", resourceCulture);
            }
        }

        internal static string achievement_title_9
        {
            get
            {
                return ResourceManager.GetString("achievement_title_9", resourceCulture);
            }
        }

        internal static string achievement_unlocked
        {
            get
            {
                return ResourceManager.GetString("achievement_unlocked", resourceCulture);
            }
        }

        internal static string achievement_unlockedSteam
        {
            get
            {
                return ResourceManager.GetString("achievement_unlockedSteam", resourceCulture);
            }
        }

        internal static string achievement_unlockedSteamDemoNote
        {
            get
            {
                return ResourceManager.GetString("achievement_unlockedSteamDemoNote", resourceCulture);
            }
        }

        internal static string achievementsDialog_msg_nextPage
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_msg_nextPage", resourceCulture);
            }
        }

        internal static string achievementsDialog_msg_page
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_msg_page", resourceCulture);
            }
        }

        internal static string achievementsDialog_msg_prevPage
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_msg_prevPage", resourceCulture);
            }
        }

        internal static string achievementsDialog_msg_secretDescription
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_msg_secretDescription", resourceCulture);
            }
        }

        internal static string achievementsDialog_msg_secretDescriptionSteam
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_msg_secretDescriptionSteam", resourceCulture);
            }
        }

        internal static string achievementsDialog_msg_secretTitle
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_msg_secretTitle", resourceCulture);
            }
        }

        internal static string achievementsDialog_msg_secretTitleSteam
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_msg_secretTitleSteam", resourceCulture);
            }
        }

        internal static string achievementsDialog_msg_steamNote
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_msg_steamNote", resourceCulture);
            }
        }

        internal static string achievementsDialog_title
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_title", resourceCulture);
            }
        }

        internal static string achievementsDialog_titleSteam
        {
            get
            {
                return ResourceManager.GetString("achievementsDialog_titleSteam", resourceCulture);
            }
        }

        internal static string advancedHelpDialog_msg_erase
        {
            get
            {
                return ResourceManager.GetString("advancedHelpDialog_msg_erase", resourceCulture);
            }
        }

        internal static string advancedHelpDialog_msg_fastForward
        {
            get
            {
                return ResourceManager.GetString("advancedHelpDialog_msg_fastForward", resourceCulture);
            }
        }

        internal static string advancedHelpDialog_msg_panCanvas
        {
            get
            {
                return ResourceManager.GetString("advancedHelpDialog_msg_panCanvas", resourceCulture);
            }
        }

        internal static string advancedHelpDialog_msg_undoRedo
        {
            get
            {
                return ResourceManager.GetString("advancedHelpDialog_msg_undoRedo", resourceCulture);
            }
        }

        internal static string advancedHelpDialog_msg_WASDAlternative_Part1
        {
            get
            {
                return ResourceManager.GetString("advancedHelpDialog_msg_WASDAlternative_Part1", resourceCulture);
            }
        }

        internal static string advancedHelpDialog_msg_WASDAlternative_Part2
        {
            get
            {
                return ResourceManager.GetString("advancedHelpDialog_msg_WASDAlternative_Part2", resourceCulture);
            }
        }

        internal static string advancedHelpDialog_msg_zoom
        {
            get
            {
                return ResourceManager.GetString("advancedHelpDialog_msg_zoom", resourceCulture);
            }
        }

        internal static string advancedHelpDialog_subTitle
        {
            get
            {
                return ResourceManager.GetString("advancedHelpDialog_subTitle", resourceCulture);
            }
        }

        internal static string advancedHelpDialog_title
        {
            get
            {
                return ResourceManager.GetString("advancedHelpDialog_title", resourceCulture);
            }
        }

        internal static string autoScrollingSpeedDialog_msg_down
        {
            get
            {
                return ResourceManager.GetString("autoScrollingSpeedDialog_msg_down", resourceCulture);
            }
        }

        internal static string autoScrollingSpeedDialog_msg_speed
        {
            get
            {
                return ResourceManager.GetString("autoScrollingSpeedDialog_msg_speed", resourceCulture);
            }
        }

        internal static string autoScrollingSpeedDialog_msg_speed0
        {
            get
            {
                return ResourceManager.GetString("autoScrollingSpeedDialog_msg_speed0", resourceCulture);
            }
        }

        internal static string autoScrollingSpeedDialog_msg_speed1
        {
            get
            {
                return ResourceManager.GetString("autoScrollingSpeedDialog_msg_speed1", resourceCulture);
            }
        }

        internal static string autoScrollingSpeedDialog_msg_speed2
        {
            get
            {
                return ResourceManager.GetString("autoScrollingSpeedDialog_msg_speed2", resourceCulture);
            }
        }

        internal static string autoScrollingSpeedDialog_msg_speed3
        {
            get
            {
                return ResourceManager.GetString("autoScrollingSpeedDialog_msg_speed3", resourceCulture);
            }
        }

        internal static string autoScrollingSpeedDialog_msg_up
        {
            get
            {
                return ResourceManager.GetString("autoScrollingSpeedDialog_msg_up", resourceCulture);
            }
        }

        internal static string autoScrollingSpeedDialog_title
        {
            get
            {
                return ResourceManager.GetString("autoScrollingSpeedDialog_title", resourceCulture);
            }
        }

        internal static string backToStudio_msg_no
        {
            get
            {
                return ResourceManager.GetString("backToStudio_msg_no", resourceCulture);
            }
        }

        internal static string backToStudio_msg_yes
        {
            get
            {
                return ResourceManager.GetString("backToStudio_msg_yes", resourceCulture);
            }
        }

        internal static string backToStudio_title
        {
            get
            {
                return ResourceManager.GetString("backToStudio_title", resourceCulture);
            }
        }

        internal static string creditsDialog_msg_allRightsReserved
        {
            get
            {
                return ResourceManager.GetString("creditsDialog_msg_allRightsReserved", resourceCulture);
            }
        }

        internal static string creditsDialog_msg_facebook
        {
            get
            {
                return ResourceManager.GetString("creditsDialog_msg_facebook", resourceCulture);
            }
        }

        internal static string creditsDialog_msg_gameBy
        {
            get
            {
                return ResourceManager.GetString("creditsDialog_msg_gameBy", resourceCulture);
            }
        }

        internal static string creditsDialog_msg_more
        {
            get
            {
                return ResourceManager.GetString("creditsDialog_msg_more", resourceCulture);
            }
        }

        internal static string creditsDialog_msg_musicBy
        {
            get
            {
                return ResourceManager.GetString("creditsDialog_msg_musicBy", resourceCulture);
            }
        }

        internal static string creditsDialog_msg_soundFX
        {
            get
            {
                return ResourceManager.GetString("creditsDialog_msg_soundFX", resourceCulture);
            }
        }

        internal static string creditsDialog_msg_twitter
        {
            get
            {
                return ResourceManager.GetString("creditsDialog_msg_twitter", resourceCulture);
            }
        }

        internal static string creditsDialog_msg_visitHomepage
        {
            get
            {
                return ResourceManager.GetString("creditsDialog_msg_visitHomepage", resourceCulture);
            }
        }

        internal static string defaultPlayerName
        {
            get
            {
                return ResourceManager.GetString("defaultPlayerName", resourceCulture);
            }
        }

        internal static string demo_canNotPlayUserDoodle_msg
        {
            get
            {
                return ResourceManager.GetString("demo_canNotPlayUserDoodle_msg", resourceCulture);
            }
        }

        internal static string demo_canNotUseFacebook_msg
        {
            get
            {
                return ResourceManager.GetString("demo_canNotUseFacebook_msg", resourceCulture);
            }
        }

        internal static string demo_endOfDemoDialog_msg
        {
            get
            {
                return ResourceManager.GetString("demo_endOfDemoDialog_msg", resourceCulture);
            }
        }

        internal static string demo_msg
        {
            get
            {
                return ResourceManager.GetString("demo_msg", resourceCulture);
            }
        }

        internal static string demo_skipDoodleDialog_msg
        {
            get
            {
                return ResourceManager.GetString("demo_skipDoodleDialog_msg", resourceCulture);
            }
        }

        internal static string demo_skipDoodleDialog_title
        {
            get
            {
                return ResourceManager.GetString("demo_skipDoodleDialog_title", resourceCulture);
            }
        }

        internal static string demo_title
        {
            get
            {
                return ResourceManager.GetString("demo_title", resourceCulture);
            }
        }

        internal static string doodleBackgroundDialog_msg_loadFile
        {
            get
            {
                return ResourceManager.GetString("doodleBackgroundDialog_msg_loadFile", resourceCulture);
            }
        }

        internal static string doodleBackgroundDialog_msg_whiteCanvas
        {
            get
            {
                return ResourceManager.GetString("doodleBackgroundDialog_msg_whiteCanvas", resourceCulture);
            }
        }

        internal static string doodleBackgroundDialog_title
        {
            get
            {
                return ResourceManager.GetString("doodleBackgroundDialog_title", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_by
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_by", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_copy
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_copy", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_copyFilenameSuffix
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_copyFilenameSuffix", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_currentlySelected
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_currentlySelected", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_delete
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_delete", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_DLC
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_DLC", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_edit
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_edit", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_export
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_export", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_importDoodle
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_importDoodle", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_locked
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_locked", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_newDoodle
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_newDoodle", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_noDeleteDoodle
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_noDeleteDoodle", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_none
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_none", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_noPreview
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_noPreview", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_noRecord
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_noRecord", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_onlineDoodleLibrary
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_onlineDoodleLibrary", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_onlineDoodleLibraryUrl
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_onlineDoodleLibraryUrl", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_play
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_play", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_preparingDLCDoodleForPlay
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_preparingDLCDoodleForPlay", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_preparingUserDoodleForPlay
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_preparingUserDoodleForPlay", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_reallyDeleteDLCDoodle
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_reallyDeleteDLCDoodle", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_reallyDeleteDoodle
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_reallyDeleteDoodle", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_record
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_record", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_userCreatedDoodles
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_userCreatedDoodles", resourceCulture);
            }
        }

        internal static string doodleBrowser_msg_yesDeleteDoodle
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_msg_yesDeleteDoodle", resourceCulture);
            }
        }

        internal static string doodleBrowser_title
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_title", resourceCulture);
            }
        }

        internal static string doodleBrowser_title_reallyDeleteDoodle
        {
            get
            {
                return ResourceManager.GetString("doodleBrowser_title_reallyDeleteDoodle", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_clickHere
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_clickHere", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_completionTime
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_completionTime", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_facebookEnabled
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_facebookEnabled", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_inTop10
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_inTop10", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_newElements
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_newElements", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_newGravityInvertLines
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_newGravityInvertLines", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_newLimitedInk
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_newLimitedInk", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_newOilPaint
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_newOilPaint", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_newPoisonLines
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_newPoisonLines", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_newRecord
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_newRecord", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_newTeleports
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_newTeleports", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_notANewRecord
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_notANewRecord", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_notInTop10
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_notInTop10", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_pleaseWait
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_pleaseWait", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_steam
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_steam", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_steamDemo
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_steamDemo", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_studioUnlocked
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_studioUnlocked", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_toDisableFacebook
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_toDisableFacebook", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_toEnableFacebook
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_toEnableFacebook", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_unknownPlayerName
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_unknownPlayerName", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_msg_useKeyboardToEdit
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_msg_useKeyboardToEdit", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_title
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_title", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_title_congratulations
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_title_congratulations", resourceCulture);
            }
        }

        internal static string doodleCompleteDialog_title_newElements
        {
            get
            {
                return ResourceManager.GetString("doodleCompleteDialog_title_newElements", resourceCulture);
            }
        }

        internal static string doodleLostDialog_msg
        {
            get
            {
                return ResourceManager.GetString("doodleLostDialog_msg", resourceCulture);
            }
        }

        internal static string doodleLostDialog_tryAgain
        {
            get
            {
                return ResourceManager.GetString("doodleLostDialog_tryAgain", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_default_doodleName
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_default_doodleName", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_autoDetectInkInBackground
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_autoDetectInkInBackground", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_change
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_change", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_creatorName
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_creatorName", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_decorativeBackground
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_decorativeBackground", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_doodleBackground
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_doodleBackground", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_doodleName
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_doodleName", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_inDoodle
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_inDoodle", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_inkLimit
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_inkLimit", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_inkLimitExplanation
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_inkLimitExplanation", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_manyBugs
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_manyBugs", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_manyElements
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_manyElements", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_manyTeleports
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_manyTeleports", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_oneBug
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_oneBug", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_oneElement
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_oneElement", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_oneTeleport
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_oneTeleport", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_whiteCanvas
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_whiteCanvas", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_msg_winningLiceCount
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_msg_winningLiceCount", resourceCulture);
            }
        }

        internal static string doodlePropertiesDialog_title
        {
            get
            {
                return ResourceManager.GetString("doodlePropertiesDialog_title", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_copy
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_copy", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_delete
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_delete", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_exit
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_exit", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_flipH
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_flipH", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_flipV
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_flipV", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_help
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_help", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_louse
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_louse", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_palette
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_palette", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_pen
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_pen", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_play
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_play", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_properties
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_properties", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_save
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_save", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_teleport
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_teleport", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_toBottom
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_toBottom", resourceCulture);
            }
        }

        internal static string doodleStudio_toolTip_toTop
        {
            get
            {
                return ResourceManager.GetString("doodleStudio_toolTip_toTop", resourceCulture);
            }
        }

        internal static string exitStudioDialog_msg
        {
            get
            {
                return ResourceManager.GetString("exitStudioDialog_msg", resourceCulture);
            }
        }

        internal static string exitStudioDialog_msg_exitWithoutSaving
        {
            get
            {
                return ResourceManager.GetString("exitStudioDialog_msg_exitWithoutSaving", resourceCulture);
            }
        }

        internal static string exitStudioDialog_msg_returnToStudio
        {
            get
            {
                return ResourceManager.GetString("exitStudioDialog_msg_returnToStudio", resourceCulture);
            }
        }

        internal static string exitStudioDialog_msg_saveAndExit
        {
            get
            {
                return ResourceManager.GetString("exitStudioDialog_msg_saveAndExit", resourceCulture);
            }
        }

        internal static string exitStudioDialog_title
        {
            get
            {
                return ResourceManager.GetString("exitStudioDialog_title", resourceCulture);
            }
        }

        internal static string exportDialog_msg
        {
            get
            {
                return ResourceManager.GetString("exportDialog_msg", resourceCulture);
            }
        }

        internal static string exportDialog_title
        {
            get
            {
                return ResourceManager.GetString("exportDialog_title", resourceCulture);
            }
        }

        internal static string exportFileExistsDialog_msg_exportAndReplace
        {
            get
            {
                return ResourceManager.GetString("exportFileExistsDialog_msg_exportAndReplace", resourceCulture);
            }
        }

        internal static string exportFileExistsDialog_msg_exportAndReplaceExplanation
        {
            get
            {
                return ResourceManager.GetString("exportFileExistsDialog_msg_exportAndReplaceExplanation", resourceCulture);
            }
        }

        internal static string exportFileExistsDialog_msg_introPart1
        {
            get
            {
                return ResourceManager.GetString("exportFileExistsDialog_msg_introPart1", resourceCulture);
            }
        }

        internal static string exportFileExistsDialog_msg_introPart2
        {
            get
            {
                return ResourceManager.GetString("exportFileExistsDialog_msg_introPart2", resourceCulture);
            }
        }

        internal static string exportFileExistsDialog_msg_keepBoth
        {
            get
            {
                return ResourceManager.GetString("exportFileExistsDialog_msg_keepBoth", resourceCulture);
            }
        }

        internal static string exportFileExistsDialog_msg_keepBothExplanation
        {
            get
            {
                return ResourceManager.GetString("exportFileExistsDialog_msg_keepBothExplanation", resourceCulture);
            }
        }

        internal static string exportFileExistsDialog_msg_keepExistingFile
        {
            get
            {
                return ResourceManager.GetString("exportFileExistsDialog_msg_keepExistingFile", resourceCulture);
            }
        }

        internal static string exportFileExistsDialog_msg_keepExistingFileExplanation
        {
            get
            {
                return ResourceManager.GetString("exportFileExistsDialog_msg_keepExistingFileExplanation", resourceCulture);
            }
        }

        internal static string exportFileExistsDialog_title
        {
            get
            {
                return ResourceManager.GetString("exportFileExistsDialog_title", resourceCulture);
            }
        }

        internal static string facebookBrowser_title
        {
            get
            {
                return ResourceManager.GetString("facebookBrowser_title", resourceCulture);
            }
        }

        internal static string facebookEnableDialog_msg_continueUsingFacebook
        {
            get
            {
                return ResourceManager.GetString("facebookEnableDialog_msg_continueUsingFacebook", resourceCulture);
            }
        }

        internal static string facebookEnableDialog_msg_currentFacebookAccount
        {
            get
            {
                return ResourceManager.GetString("facebookEnableDialog_msg_currentFacebookAccount", resourceCulture);
            }
        }

        internal static string facebookEnableDialog_msg_enable
        {
            get
            {
                return ResourceManager.GetString("facebookEnableDialog_msg_enable", resourceCulture);
            }
        }

        internal static string facebookEnableDialog_msg_proceedToFacebook
        {
            get
            {
                return ResourceManager.GetString("facebookEnableDialog_msg_proceedToFacebook", resourceCulture);
            }
        }

        internal static string facebookEnableDialog_msg_stopUsingFacebook
        {
            get
            {
                return ResourceManager.GetString("facebookEnableDialog_msg_stopUsingFacebook", resourceCulture);
            }
        }

        internal static string facebookEnableDialog_msg_useDifferentFacebookAccount
        {
            get
            {
                return ResourceManager.GetString("facebookEnableDialog_msg_useDifferentFacebookAccount", resourceCulture);
            }
        }

        internal static string facebookEnableDialog_title_disable
        {
            get
            {
                return ResourceManager.GetString("facebookEnableDialog_title_disable", resourceCulture);
            }
        }

        internal static string facebookEnableDialog_title_enable
        {
            get
            {
                return ResourceManager.GetString("facebookEnableDialog_title_enable", resourceCulture);
            }
        }

        internal static string facebookWallPostDialog_msg_facebookMessage
        {
            get
            {
                return ResourceManager.GetString("facebookWallPostDialog_msg_facebookMessage", resourceCulture);
            }
        }

        internal static string facebookWallPostDialog_msg_facebookMessageLink
        {
            get
            {
                return ResourceManager.GetString("facebookWallPostDialog_msg_facebookMessageLink", resourceCulture);
            }
        }

        internal static string facebookWallPostDialog_msg_intro
        {
            get
            {
                return ResourceManager.GetString("facebookWallPostDialog_msg_intro", resourceCulture);
            }
        }

        internal static string facebookWallPostDialog_msg_no
        {
            get
            {
                return ResourceManager.GetString("facebookWallPostDialog_msg_no", resourceCulture);
            }
        }

        internal static string facebookWallPostDialog_msg_reallyPost
        {
            get
            {
                return ResourceManager.GetString("facebookWallPostDialog_msg_reallyPost", resourceCulture);
            }
        }

        internal static string facebookWallPostDialog_msg_yes
        {
            get
            {
                return ResourceManager.GetString("facebookWallPostDialog_msg_yes", resourceCulture);
            }
        }

        internal static string facebookWallPostDialog_title
        {
            get
            {
                return ResourceManager.GetString("facebookWallPostDialog_title", resourceCulture);
            }
        }

        internal static string fileSaveDialog_msg_backToParent
        {
            get
            {
                return ResourceManager.GetString("fileSaveDialog_msg_backToParent", resourceCulture);
            }
        }

        internal static string fileSaveDialog_msg_current
        {
            get
            {
                return ResourceManager.GetString("fileSaveDialog_msg_current", resourceCulture);
            }
        }

        internal static string fileSaveDialog_msg_subfolders
        {
            get
            {
                return ResourceManager.GetString("fileSaveDialog_msg_subfolders", resourceCulture);
            }
        }

        internal static string fileSelectDialog_filesTitle_backgroundImage
        {
            get
            {
                return ResourceManager.GetString("fileSelectDialog_filesTitle_backgroundImage", resourceCulture);
            }
        }

        internal static string fileSelectDialog_msg_backToParent
        {
            get
            {
                return ResourceManager.GetString("fileSelectDialog_msg_backToParent", resourceCulture);
            }
        }

        internal static string fileSelectDialog_msg_clickToSelect
        {
            get
            {
                return ResourceManager.GetString("fileSelectDialog_msg_clickToSelect", resourceCulture);
            }
        }

        internal static string fileSelectDialog_msg_current
        {
            get
            {
                return ResourceManager.GetString("fileSelectDialog_msg_current", resourceCulture);
            }
        }

        internal static string fileSelectDialog_msg_subfolders
        {
            get
            {
                return ResourceManager.GetString("fileSelectDialog_msg_subfolders", resourceCulture);
            }
        }

        internal static string fileSelectDialog_title_backgroundImage
        {
            get
            {
                return ResourceManager.GetString("fileSelectDialog_title_backgroundImage", resourceCulture);
            }
        }

        internal static string gameInit_msg_aGameBy
        {
            get
            {
                return ResourceManager.GetString("gameInit_msg_aGameBy", resourceCulture);
            }
        }

        internal static string gameInit_msg_loadingGameData
        {
            get
            {
                return ResourceManager.GetString("gameInit_msg_loadingGameData", resourceCulture);
            }
        }

        internal static string gameInit_msg_pressStartToBegin
        {
            get
            {
                return ResourceManager.GetString("gameInit_msg_pressStartToBegin", resourceCulture);
            }
        }

        internal static string gameName
        {
            get
            {
                return ResourceManager.GetString("gameName", resourceCulture);
            }
        }

        internal static string helpBox_msg_click
        {
            get
            {
                return ResourceManager.GetString("helpBox_msg_click", resourceCulture);
            }
        }

        internal static string helpBox_msg_clickFinishButton
        {
            get
            {
                return ResourceManager.GetString("helpBox_msg_clickFinishButton", resourceCulture);
            }
        }

        internal static string helpBox_msg_doodleComplete
        {
            get
            {
                return ResourceManager.GetString("helpBox_msg_doodleComplete", resourceCulture);
            }
        }

        internal static string helpBox_msg_draw
        {
            get
            {
                return ResourceManager.GetString("helpBox_msg_draw", resourceCulture);
            }
        }

        internal static string helpBox_msg_erase
        {
            get
            {
                return ResourceManager.GetString("helpBox_msg_erase", resourceCulture);
            }
        }

        internal static string helpBox_msg_helpAndOptions
        {
            get
            {
                return ResourceManager.GetString("helpBox_msg_helpAndOptions", resourceCulture);
            }
        }

        internal static string helpBox_msg_toContinue
        {
            get
            {
                return ResourceManager.GetString("helpBox_msg_toContinue", resourceCulture);
            }
        }

        internal static string helpBox_msg_zoom
        {
            get
            {
                return ResourceManager.GetString("helpBox_msg_zoom", resourceCulture);
            }
        }

        internal static string importDoodleDialog_title
        {
            get
            {
                return ResourceManager.GetString("importDoodleDialog_title", resourceCulture);
            }
        }

        internal static string importDoodleDialog_title_files
        {
            get
            {
                return ResourceManager.GetString("importDoodleDialog_title_files", resourceCulture);
            }
        }

        internal static string importDoodleExistsDialog_msg_importAndReplace
        {
            get
            {
                return ResourceManager.GetString("importDoodleExistsDialog_msg_importAndReplace", resourceCulture);
            }
        }

        internal static string importDoodleExistsDialog_msg_importAndReplaceExplanation
        {
            get
            {
                return ResourceManager.GetString("importDoodleExistsDialog_msg_importAndReplaceExplanation", resourceCulture);
            }
        }

        internal static string importDoodleExistsDialog_msg_introPart1
        {
            get
            {
                return ResourceManager.GetString("importDoodleExistsDialog_msg_introPart1", resourceCulture);
            }
        }

        internal static string importDoodleExistsDialog_msg_introPart2
        {
            get
            {
                return ResourceManager.GetString("importDoodleExistsDialog_msg_introPart2", resourceCulture);
            }
        }

        internal static string importDoodleExistsDialog_msg_keepBoth
        {
            get
            {
                return ResourceManager.GetString("importDoodleExistsDialog_msg_keepBoth", resourceCulture);
            }
        }

        internal static string importDoodleExistsDialog_msg_keepBothExplanation
        {
            get
            {
                return ResourceManager.GetString("importDoodleExistsDialog_msg_keepBothExplanation", resourceCulture);
            }
        }

        internal static string importDoodleExistsDialog_msg_keepExistingDoodle
        {
            get
            {
                return ResourceManager.GetString("importDoodleExistsDialog_msg_keepExistingDoodle", resourceCulture);
            }
        }

        internal static string importDoodleExistsDialog_msg_keepExistingDoodleExplanation
        {
            get
            {
                return ResourceManager.GetString("importDoodleExistsDialog_msg_keepExistingDoodleExplanation", resourceCulture);
            }
        }

        internal static string importDoodleExistsDialog_title
        {
            get
            {
                return ResourceManager.GetString("importDoodleExistsDialog_title", resourceCulture);
            }
        }

        internal static string importDoodleHasNewerVersionDialog_msg
        {
            get
            {
                return ResourceManager.GetString("importDoodleHasNewerVersionDialog_msg", resourceCulture);
            }
        }

        internal static string importDoodleHasNewerVersionDialog_title
        {
            get
            {
                return ResourceManager.GetString("importDoodleHasNewerVersionDialog_title", resourceCulture);
            }
        }

        internal static string importExportMessage_msg_exportComplete
        {
            get
            {
                return ResourceManager.GetString("importExportMessage_msg_exportComplete", resourceCulture);
            }
        }

        internal static string importExportMessage_msg_importComplete
        {
            get
            {
                return ResourceManager.GetString("importExportMessage_msg_importComplete", resourceCulture);
            }
        }

        internal static string importExportMessage_msg_problemDuringExport
        {
            get
            {
                return ResourceManager.GetString("importExportMessage_msg_problemDuringExport", resourceCulture);
            }
        }

        internal static string importExportMessage_msg_problemDuringImport
        {
            get
            {
                return ResourceManager.GetString("importExportMessage_msg_problemDuringImport", resourceCulture);
            }
        }

        internal static string importExportMessage_title_export
        {
            get
            {
                return ResourceManager.GetString("importExportMessage_title_export", resourceCulture);
            }
        }

        internal static string importExportMessage_title_import
        {
            get
            {
                return ResourceManager.GetString("importExportMessage_title_import", resourceCulture);
            }
        }

        internal static string invalidImageDialog_msg
        {
            get
            {
                return ResourceManager.GetString("invalidImageDialog_msg", resourceCulture);
            }
        }

        internal static string invalidImageDialog_title
        {
            get
            {
                return ResourceManager.GetString("invalidImageDialog_title", resourceCulture);
            }
        }

        internal static string language_code
        {
            get
            {
                return ResourceManager.GetString("language_code", resourceCulture);
            }
        }

        internal static string languageDialog_msg_english
        {
            get
            {
                return ResourceManager.GetString("languageDialog_msg_english", resourceCulture);
            }
        }

        internal static string languageDialog_msg_german
        {
            get
            {
                return ResourceManager.GetString("languageDialog_msg_german", resourceCulture);
            }
        }

        internal static string languageDialog_title
        {
            get
            {
                return ResourceManager.GetString("languageDialog_title", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_clickHere
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_clickHere", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_clickToEnableFacebook
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_clickToEnableFacebook", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_errorLoadingData
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_errorLoadingData", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_facebookDisabled
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_facebookDisabled", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_facebookEnabled
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_facebookEnabled", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_loading
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_loading", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_noEntries
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_noEntries", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_outdatedGameVersion
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_outdatedGameVersion", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_pageDown
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_pageDown", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_pageUp
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_pageUp", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_player
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_player", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_pleaseWait
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_pleaseWait", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_postToFacebookWall
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_postToFacebookWall", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_previousDoodle
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_previousDoodle", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_showFriends
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_showFriends", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_showGlobal
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_showGlobal", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_showMyRank
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_showMyRank", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_showTopRank
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_showTopRank", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_time
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_time", resourceCulture);
            }
        }

        internal static string leaderboardDialog_msg_tryAgain
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_msg_tryAgain", resourceCulture);
            }
        }

        internal static string leaderboardDialog_title_errorLoadingData
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_title_errorLoadingData", resourceCulture);
            }
        }

        internal static string leaderboardDialog_title_friends
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_title_friends", resourceCulture);
            }
        }

        internal static string leaderboardDialog_title_friendsSteam
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_title_friendsSteam", resourceCulture);
            }
        }

        internal static string leaderboardDialog_title_global
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_title_global", resourceCulture);
            }
        }

        internal static string leaderboardDialog_title_globalSteam
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_title_globalSteam", resourceCulture);
            }
        }

        internal static string leaderboardDialog_title_outdatedGameVersion
        {
            get
            {
                return ResourceManager.GetString("leaderboardDialog_title_outdatedGameVersion", resourceCulture);
            }
        }

        internal static string levelIntro_msg_1
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_1", resourceCulture);
            }
        }

        internal static string levelIntro_msg_10
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_10", resourceCulture);
            }
        }

        internal static string levelIntro_msg_11
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_11", resourceCulture);
            }
        }

        internal static string levelIntro_msg_12
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_12", resourceCulture);
            }
        }

        internal static string levelIntro_msg_13
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_13", resourceCulture);
            }
        }

        internal static string levelIntro_msg_14
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_14", resourceCulture);
            }
        }

        internal static string levelIntro_msg_15
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_15", resourceCulture);
            }
        }

        internal static string levelIntro_msg_16
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_16", resourceCulture);
            }
        }

        internal static string levelIntro_msg_17
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_17", resourceCulture);
            }
        }

        internal static string levelIntro_msg_18
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_18", resourceCulture);
            }
        }

        internal static string levelIntro_msg_19
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_19", resourceCulture);
            }
        }

        internal static string levelIntro_msg_2
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_2", resourceCulture);
            }
        }

        internal static string levelIntro_msg_20
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_20", resourceCulture);
            }
        }

        internal static string levelIntro_msg_21
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_21", resourceCulture);
            }
        }

        internal static string levelIntro_msg_22
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_22", resourceCulture);
            }
        }

        internal static string levelIntro_msg_23
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_23", resourceCulture);
            }
        }

        internal static string levelIntro_msg_24
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_24", resourceCulture);
            }
        }

        internal static string levelIntro_msg_25
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_25", resourceCulture);
            }
        }

        internal static string levelIntro_msg_26
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_26", resourceCulture);
            }
        }

        internal static string levelIntro_msg_3
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_3", resourceCulture);
            }
        }

        internal static string levelIntro_msg_4
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_4", resourceCulture);
            }
        }

        internal static string levelIntro_msg_5
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_5", resourceCulture);
            }
        }

        internal static string levelIntro_msg_6
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_6", resourceCulture);
            }
        }

        internal static string levelIntro_msg_7
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_7", resourceCulture);
            }
        }

        internal static string levelIntro_msg_8
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_8", resourceCulture);
            }
        }

        internal static string levelIntro_msg_9
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_9", resourceCulture);
            }
        }

        internal static string levelIntro_msg_loadingDoodle
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_loadingDoodle", resourceCulture);
            }
        }

        internal static string levelIntro_msg_startDoodling
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_startDoodling", resourceCulture);
            }
        }

        internal static string levelIntro_msg_userDoodleOneBug
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_userDoodleOneBug", resourceCulture);
            }
        }

        internal static string levelIntro_msg_userDoodleSeveralBugs
        {
            get
            {
                return ResourceManager.GetString("levelIntro_msg_userDoodleSeveralBugs", resourceCulture);
            }
        }

        internal static string levelSelect_msg_clickToEnter
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_clickToEnter", resourceCulture);
            }
        }

        internal static string levelSelect_msg_clickToStartDoodling
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_clickToStartDoodling", resourceCulture);
            }
        }

        internal static string levelSelect_msg_clickToStartPlaying
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_clickToStartPlaying", resourceCulture);
            }
        }

        internal static string levelSelect_msg_doodle
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_doodle", resourceCulture);
            }
        }

        internal static string levelSelect_msg_doodleStudio
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_doodleStudio", resourceCulture);
            }
        }

        internal static string levelSelect_msg_doodleStudioStillLocked
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_doodleStudioStillLocked", resourceCulture);
            }
        }

        internal static string levelSelect_msg_freePlayArena
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_freePlayArena", resourceCulture);
            }
        }

        internal static string levelSelect_msg_freePlayArenaStillLocked
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_freePlayArenaStillLocked", resourceCulture);
            }
        }

        internal static string levelSelect_msg_freePlayArenaUnlocked
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_freePlayArenaUnlocked", resourceCulture);
            }
        }

        internal static string levelSelect_msg_selectADoodle
        {
            get
            {
                return ResourceManager.GetString("levelSelect_msg_selectADoodle", resourceCulture);
            }
        }

        internal static string levelSelect_title_doodleStudioNoMemory
        {
            get
            {
                return ResourceManager.GetString("levelSelect_title_doodleStudioNoMemory", resourceCulture);
            }
        }

        internal static string levelSelect_title_doodleStudioStillLocked
        {
            get
            {
                return ResourceManager.GetString("levelSelect_title_doodleStudioStillLocked", resourceCulture);
            }
        }

        internal static string levelSelect_title_freePlayArenaStillLocked
        {
            get
            {
                return ResourceManager.GetString("levelSelect_title_freePlayArenaStillLocked", resourceCulture);
            }
        }

        internal static string levelSelect_toolTip_exitGame
        {
            get
            {
                return ResourceManager.GetString("levelSelect_toolTip_exitGame", resourceCulture);
            }
        }

        internal static string levelSelect_toolTip_options
        {
            get
            {
                return ResourceManager.GetString("levelSelect_toolTip_options", resourceCulture);
            }
        }

        internal static string levelTitle_1
        {
            get
            {
                return ResourceManager.GetString("levelTitle_1", resourceCulture);
            }
        }

        internal static string levelTitle_10
        {
            get
            {
                return ResourceManager.GetString("levelTitle_10", resourceCulture);
            }
        }

        internal static string levelTitle_11
        {
            get
            {
                return ResourceManager.GetString("levelTitle_11", resourceCulture);
            }
        }

        internal static string levelTitle_12
        {
            get
            {
                return ResourceManager.GetString("levelTitle_12", resourceCulture);
            }
        }

        internal static string levelTitle_13
        {
            get
            {
                return ResourceManager.GetString("levelTitle_13", resourceCulture);
            }
        }

        internal static string levelTitle_14
        {
            get
            {
                return ResourceManager.GetString("levelTitle_14", resourceCulture);
            }
        }

        internal static string levelTitle_15
        {
            get
            {
                return ResourceManager.GetString("levelTitle_15", resourceCulture);
            }
        }

        internal static string levelTitle_16
        {
            get
            {
                return ResourceManager.GetString("levelTitle_16", resourceCulture);
            }
        }

        internal static string levelTitle_17
        {
            get
            {
                return ResourceManager.GetString("levelTitle_17", resourceCulture);
            }
        }

        internal static string levelTitle_18
        {
            get
            {
                return ResourceManager.GetString("levelTitle_18", resourceCulture);
            }
        }

        internal static string levelTitle_19
        {
            get
            {
                return ResourceManager.GetString("levelTitle_19", resourceCulture);
            }
        }

        internal static string levelTitle_2
        {
            get
            {
                return ResourceManager.GetString("levelTitle_2", resourceCulture);
            }
        }

        internal static string levelTitle_20
        {
            get
            {
                return ResourceManager.GetString("levelTitle_20", resourceCulture);
            }
        }

        internal static string levelTitle_21
        {
            get
            {
                return ResourceManager.GetString("levelTitle_21", resourceCulture);
            }
        }

        internal static string levelTitle_22
        {
            get
            {
                return ResourceManager.GetString("levelTitle_22", resourceCulture);
            }
        }

        internal static string levelTitle_23
        {
            get
            {
                return ResourceManager.GetString("levelTitle_23", resourceCulture);
            }
        }

        internal static string levelTitle_24
        {
            get
            {
                return ResourceManager.GetString("levelTitle_24", resourceCulture);
            }
        }

        internal static string levelTitle_25
        {
            get
            {
                return ResourceManager.GetString("levelTitle_25", resourceCulture);
            }
        }

        internal static string levelTitle_26
        {
            get
            {
                return ResourceManager.GetString("levelTitle_26", resourceCulture);
            }
        }

        internal static string levelTitle_27
        {
            get
            {
                return ResourceManager.GetString("levelTitle_27", resourceCulture);
            }
        }

        internal static string levelTitle_3
        {
            get
            {
                return ResourceManager.GetString("levelTitle_3", resourceCulture);
            }
        }

        internal static string levelTitle_4
        {
            get
            {
                return ResourceManager.GetString("levelTitle_4", resourceCulture);
            }
        }

        internal static string levelTitle_5
        {
            get
            {
                return ResourceManager.GetString("levelTitle_5", resourceCulture);
            }
        }

        internal static string levelTitle_6
        {
            get
            {
                return ResourceManager.GetString("levelTitle_6", resourceCulture);
            }
        }

        internal static string levelTitle_7
        {
            get
            {
                return ResourceManager.GetString("levelTitle_7", resourceCulture);
            }
        }

        internal static string levelTitle_8
        {
            get
            {
                return ResourceManager.GetString("levelTitle_8", resourceCulture);
            }
        }

        internal static string levelTitle_9
        {
            get
            {
                return ResourceManager.GetString("levelTitle_9", resourceCulture);
            }
        }

        internal static string libInitDialog_msg
        {
            get
            {
                return ResourceManager.GetString("libInitDialog_msg", resourceCulture);
            }
        }

        internal static string libInitDialog_msg_invalidKey
        {
            get
            {
                return ResourceManager.GetString("libInitDialog_msg_invalidKey", resourceCulture);
            }
        }

        internal static string libInitDialog_msg_pasteFromClipboard
        {
            get
            {
                return ResourceManager.GetString("libInitDialog_msg_pasteFromClipboard", resourceCulture);
            }
        }

        internal static string libInitDialog_title
        {
            get
            {
                return ResourceManager.GetString("libInitDialog_title", resourceCulture);
            }
        }

        internal static string loaderboardDialog_msg_nextDoodle
        {
            get
            {
                return ResourceManager.GetString("loaderboardDialog_msg_nextDoodle", resourceCulture);
            }
        }

        internal static string msg_back
        {
            get
            {
                return ResourceManager.GetString("msg_back", resourceCulture);
            }
        }

        internal static string msg_cancel
        {
            get
            {
                return ResourceManager.GetString("msg_cancel", resourceCulture);
            }
        }

        internal static string msg_close
        {
            get
            {
                return ResourceManager.GetString("msg_close", resourceCulture);
            }
        }

        internal static string msg_continue
        {
            get
            {
                return ResourceManager.GetString("msg_continue", resourceCulture);
            }
        }

        internal static string msg_ctrl
        {
            get
            {
                return ResourceManager.GetString("msg_ctrl", resourceCulture);
            }
        }

        internal static string msg_down
        {
            get
            {
                return ResourceManager.GetString("msg_down", resourceCulture);
            }
        }

        internal static string msg_next
        {
            get
            {
                return ResourceManager.GetString("msg_next", resourceCulture);
            }
        }

        internal static string msg_no
        {
            get
            {
                return ResourceManager.GetString("msg_no", resourceCulture);
            }
        }

        internal static string msg_ok
        {
            get
            {
                return ResourceManager.GetString("msg_ok", resourceCulture);
            }
        }

        internal static string msg_reloadAfterDeviceReset
        {
            get
            {
                return ResourceManager.GetString("msg_reloadAfterDeviceReset", resourceCulture);
            }
        }

        internal static string msg_select
        {
            get
            {
                return ResourceManager.GetString("msg_select", resourceCulture);
            }
        }

        internal static string msg_shift
        {
            get
            {
                return ResourceManager.GetString("msg_shift", resourceCulture);
            }
        }

        internal static string msg_space
        {
            get
            {
                return ResourceManager.GetString("msg_space", resourceCulture);
            }
        }

        internal static string msg_stillLoading
        {
            get
            {
                return ResourceManager.GetString("msg_stillLoading", resourceCulture);
            }
        }

        internal static string msg_up
        {
            get
            {
                return ResourceManager.GetString("msg_up", resourceCulture);
            }
        }

        internal static string msg_yes
        {
            get
            {
                return ResourceManager.GetString("msg_yes", resourceCulture);
            }
        }

        internal static string noHoneyDialog_msg
        {
            get
            {
                return ResourceManager.GetString("noHoneyDialog_msg", resourceCulture);
            }
        }

        internal static string noHoneyDialog_title
        {
            get
            {
                return ResourceManager.GetString("noHoneyDialog_title", resourceCulture);
            }
        }

        internal static string notEnoughBugsDialog_msg
        {
            get
            {
                return ResourceManager.GetString("notEnoughBugsDialog_msg", resourceCulture);
            }
        }

        internal static string notEnoughBugsDialog_msg_are
        {
            get
            {
                return ResourceManager.GetString("notEnoughBugsDialog_msg_are", resourceCulture);
            }
        }

        internal static string notEnoughBugsDialog_msg_bug
        {
            get
            {
                return ResourceManager.GetString("notEnoughBugsDialog_msg_bug", resourceCulture);
            }
        }

        internal static string notEnoughBugsDialog_msg_bugs
        {
            get
            {
                return ResourceManager.GetString("notEnoughBugsDialog_msg_bugs", resourceCulture);
            }
        }

        internal static string notEnoughBugsDialog_msg_is
        {
            get
            {
                return ResourceManager.GetString("notEnoughBugsDialog_msg_is", resourceCulture);
            }
        }

        internal static string notEnoughBugsDialog_title
        {
            get
            {
                return ResourceManager.GetString("notEnoughBugsDialog_title", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_achievements
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_achievements", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_achievementsSteam
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_achievementsSteam", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_autoScrolling
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_autoScrolling", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_credits
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_credits", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_language
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_language", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_leaderboard
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_leaderboard", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_leaderboardSteam
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_leaderboardSteam", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_musicVolume
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_musicVolume", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_noLeaderboardsInSteamDemoVersion
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_noLeaderboardsInSteamDemoVersion", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_soundFXVolume
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_soundFXVolume", resourceCulture);
            }
        }

        internal static string optionsDialog_msg_top10
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_msg_top10", resourceCulture);
            }
        }

        internal static string optionsDialog_title
        {
            get
            {
                return ResourceManager.GetString("optionsDialog_title", resourceCulture);
            }
        }

        internal static string paintOverLouseDialog_msg
        {
            get
            {
                return ResourceManager.GetString("paintOverLouseDialog_msg", resourceCulture);
            }
        }

        internal static string paintOverLouseDialog_title
        {
            get
            {
                return ResourceManager.GetString("paintOverLouseDialog_title", resourceCulture);
            }
        }

        internal static string palette_msg_addAndReturn
        {
            get
            {
                return ResourceManager.GetString("palette_msg_addAndReturn", resourceCulture);
            }
        }

        internal static string palette_msg_addAndSelect
        {
            get
            {
                return ResourceManager.GetString("palette_msg_addAndSelect", resourceCulture);
            }
        }

        internal static string palette_msg_gravityInvertLines
        {
            get
            {
                return ResourceManager.GetString("palette_msg_gravityInvertLines", resourceCulture);
            }
        }

        internal static string palette_msg_howTo
        {
            get
            {
                return ResourceManager.GetString("palette_msg_howTo", resourceCulture);
            }
        }

        internal static string palette_msg_lockedLines
        {
            get
            {
                return ResourceManager.GetString("palette_msg_lockedLines", resourceCulture);
            }
        }

        internal static string palette_msg_lockedOil
        {
            get
            {
                return ResourceManager.GetString("palette_msg_lockedOil", resourceCulture);
            }
        }

        internal static string palette_msg_nextPage
        {
            get
            {
                return ResourceManager.GetString("palette_msg_nextPage", resourceCulture);
            }
        }

        internal static string palette_msg_oil
        {
            get
            {
                return ResourceManager.GetString("palette_msg_oil", resourceCulture);
            }
        }

        internal static string palette_msg_page
        {
            get
            {
                return ResourceManager.GetString("palette_msg_page", resourceCulture);
            }
        }

        internal static string palette_msg_poisonLines
        {
            get
            {
                return ResourceManager.GetString("palette_msg_poisonLines", resourceCulture);
            }
        }

        internal static string palette_msg_previousPage
        {
            get
            {
                return ResourceManager.GetString("palette_msg_previousPage", resourceCulture);
            }
        }

        internal static string palette_msg_rotateFlipMirrorHelp
        {
            get
            {
                return ResourceManager.GetString("palette_msg_rotateFlipMirrorHelp", resourceCulture);
            }
        }

        internal static string palette_msg_seeNextPages
        {
            get
            {
                return ResourceManager.GetString("palette_msg_seeNextPages", resourceCulture);
            }
        }

        internal static string palette_msg_standardLines
        {
            get
            {
                return ResourceManager.GetString("palette_msg_standardLines", resourceCulture);
            }
        }

        internal static string palette_title_doodleStudio
        {
            get
            {
                return ResourceManager.GetString("palette_title_doodleStudio", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_backToDoodle
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_backToDoodle", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_backToStudio
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_backToStudio", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_controls
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_controls", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_doodleTitle
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_doodleTitle", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_draw
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_draw", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_erase
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_erase", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_fastForward
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_fastForward", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_finishDoodle
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_finishDoodle", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_masterDoodlerControls
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_masterDoodlerControls", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_options
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_options", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_pause
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_pause", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_paused
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_paused", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_quitGame
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_quitGame", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_restartDoodle
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_restartDoodle", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_selectDoodle
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_selectDoodle", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_undoRedo
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_undoRedo", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_userCreatedDoodleTitle
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_userCreatedDoodleTitle", resourceCulture);
            }
        }

        internal static string pauseDialog_msg_zoom
        {
            get
            {
                return ResourceManager.GetString("pauseDialog_msg_zoom", resourceCulture);
            }
        }

        internal static string reallyDeleteSelectedElements_msg
        {
            get
            {
                return ResourceManager.GetString("reallyDeleteSelectedElements_msg", resourceCulture);
            }
        }

        internal static string reallyDeleteSelectedElements_msg_no
        {
            get
            {
                return ResourceManager.GetString("reallyDeleteSelectedElements_msg_no", resourceCulture);
            }
        }

        internal static string reallyDeleteSelectedElements_msg_yes
        {
            get
            {
                return ResourceManager.GetString("reallyDeleteSelectedElements_msg_yes", resourceCulture);
            }
        }

        internal static string reallyDeleteSelectedElements_title
        {
            get
            {
                return ResourceManager.GetString("reallyDeleteSelectedElements_title", resourceCulture);
            }
        }

        internal static string reallyQuitDialog_msg_freePlay
        {
            get
            {
                return ResourceManager.GetString("reallyQuitDialog_msg_freePlay", resourceCulture);
            }
        }

        internal static string reallyQuitDialog_msg_loseProgress
        {
            get
            {
                return ResourceManager.GetString("reallyQuitDialog_msg_loseProgress", resourceCulture);
            }
        }

        internal static string reallyQuitDialog_msg_no
        {
            get
            {
                return ResourceManager.GetString("reallyQuitDialog_msg_no", resourceCulture);
            }
        }

        internal static string reallyQuitDialog_msg_yes
        {
            get
            {
                return ResourceManager.GetString("reallyQuitDialog_msg_yes", resourceCulture);
            }
        }

        internal static string reallyQuitDialog_title
        {
            get
            {
                return ResourceManager.GetString("reallyQuitDialog_title", resourceCulture);
            }
        }

        internal static string reallyRestart_msg_loseFreePlay
        {
            get
            {
                return ResourceManager.GetString("reallyRestart_msg_loseFreePlay", resourceCulture);
            }
        }

        internal static string reallyRestart_msg_loseProgress
        {
            get
            {
                return ResourceManager.GetString("reallyRestart_msg_loseProgress", resourceCulture);
            }
        }

        internal static string reallyRestart_msg_no
        {
            get
            {
                return ResourceManager.GetString("reallyRestart_msg_no", resourceCulture);
            }
        }

        internal static string reallyRestart_msg_yes
        {
            get
            {
                return ResourceManager.GetString("reallyRestart_msg_yes", resourceCulture);
            }
        }

        internal static string reallyRestart_title
        {
            get
            {
                return ResourceManager.GetString("reallyRestart_title", resourceCulture);
            }
        }

        internal static string saveDataDisplayName_DLCRecord
        {
            get
            {
                return ResourceManager.GetString("saveDataDisplayName_DLCRecord", resourceCulture);
            }
        }

        internal static string saveDataDisplayName_FreePlaySave
        {
            get
            {
                return ResourceManager.GetString("saveDataDisplayName_FreePlaySave", resourceCulture);
            }
        }

        internal static string saveDataDisplayName_LanguageSave
        {
            get
            {
                return ResourceManager.GetString("saveDataDisplayName_LanguageSave", resourceCulture);
            }
        }

        internal static string saveDataDisplayName_LiceGameTopScoreListContainer
        {
            get
            {
                return ResourceManager.GetString("saveDataDisplayName_LiceGameTopScoreListContainer", resourceCulture);
            }
        }

        internal static string saveDataDisplayName_LocalSaveData
        {
            get
            {
                return ResourceManager.GetString("saveDataDisplayName_LocalSaveData", resourceCulture);
            }
        }

        internal static string saveDataDisplayName_SaveGame
        {
            get
            {
                return ResourceManager.GetString("saveDataDisplayName_SaveGame", resourceCulture);
            }
        }

        internal static string saveDataDisplayName_userDoodle
        {
            get
            {
                return ResourceManager.GetString("saveDataDisplayName_userDoodle", resourceCulture);
            }
        }

        internal static string saveWorker_errorLoadingDialog_msg
        {
            get
            {
                return ResourceManager.GetString("saveWorker_errorLoadingDialog_msg", resourceCulture);
            }
        }

        internal static string saveWorker_errorLoadingDialog_title
        {
            get
            {
                return ResourceManager.GetString("saveWorker_errorLoadingDialog_title", resourceCulture);
            }
        }

        internal static string saveWorker_errorSavingDialog_msg
        {
            get
            {
                return ResourceManager.GetString("saveWorker_errorSavingDialog_msg", resourceCulture);
            }
        }

        internal static string saveWorker_errorSavingDialog_title
        {
            get
            {
                return ResourceManager.GetString("saveWorker_errorSavingDialog_title", resourceCulture);
            }
        }

        internal static string saveWorker_noSaveFolder_msg
        {
            get
            {
                return ResourceManager.GetString("saveWorker_noSaveFolder_msg", resourceCulture);
            }
        }

        internal static string saveWorker_noSaveFolder_title
        {
            get
            {
                return ResourceManager.GetString("saveWorker_noSaveFolder_title", resourceCulture);
            }
        }

        internal static string saveWorker_saveFolderRemoved_msg
        {
            get
            {
                return ResourceManager.GetString("saveWorker_saveFolderRemoved_msg", resourceCulture);
            }
        }

        internal static string saveWorker_saveFolderRemoved_title
        {
            get
            {
                return ResourceManager.GetString("saveWorker_saveFolderRemoved_title", resourceCulture);
            }
        }

        internal static string savingFreePlay_msg
        {
            get
            {
                return ResourceManager.GetString("savingFreePlay_msg", resourceCulture);
            }
        }

        internal static string savingUserDoodle_msg
        {
            get
            {
                return ResourceManager.GetString("savingUserDoodle_msg", resourceCulture);
            }
        }

        internal static string savingUserDoodle_msg_savingRecord
        {
            get
            {
                return ResourceManager.GetString("savingUserDoodle_msg_savingRecord", resourceCulture);
            }
        }

        internal static string selectNewDoodle_msg_loseProgress
        {
            get
            {
                return ResourceManager.GetString("selectNewDoodle_msg_loseProgress", resourceCulture);
            }
        }

        internal static string selectNewDoodle_msg_no
        {
            get
            {
                return ResourceManager.GetString("selectNewDoodle_msg_no", resourceCulture);
            }
        }

        internal static string selectNewDoodle_msg_saveFreePlay
        {
            get
            {
                return ResourceManager.GetString("selectNewDoodle_msg_saveFreePlay", resourceCulture);
            }
        }

        internal static string selectNewDoodle_msg_yes
        {
            get
            {
                return ResourceManager.GetString("selectNewDoodle_msg_yes", resourceCulture);
            }
        }

        internal static string selectNewDoodle_title
        {
            get
            {
                return ResourceManager.GetString("selectNewDoodle_title", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_msg_email
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_msg_email", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_msg_emailBody
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_msg_emailBody", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_msg_emailExplanation
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_msg_emailExplanation", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_msg_emailSubject
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_msg_emailSubject", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_msg_intro1
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_msg_intro1", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_msg_intro2
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_msg_intro2", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_msg_twitter
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_msg_twitter", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_msg_twitterExplanation
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_msg_twitterExplanation", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_msg_twitterMessage
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_msg_twitterMessage", resourceCulture);
            }
        }

        internal static string shareTopScoreDialog_title
        {
            get
            {
                return ResourceManager.GetString("shareTopScoreDialog_title", resourceCulture);
            }
        }

        internal static string story1
        {
            get
            {
                return ResourceManager.GetString("story1", resourceCulture);
            }
        }

        internal static string story10
        {
            get
            {
                return ResourceManager.GetString("story10", resourceCulture);
            }
        }

        internal static string story11
        {
            get
            {
                return ResourceManager.GetString("story11", resourceCulture);
            }
        }

        internal static string story12
        {
            get
            {
                return ResourceManager.GetString("story12", resourceCulture);
            }
        }

        internal static string story13
        {
            get
            {
                return ResourceManager.GetString("story13", resourceCulture);
            }
        }

        internal static string story14
        {
            get
            {
                return ResourceManager.GetString("story14", resourceCulture);
            }
        }

        internal static string story15
        {
            get
            {
                return ResourceManager.GetString("story15", resourceCulture);
            }
        }

        internal static string story16
        {
            get
            {
                return ResourceManager.GetString("story16", resourceCulture);
            }
        }

        internal static string story17
        {
            get
            {
                return ResourceManager.GetString("story17", resourceCulture);
            }
        }

        internal static string story18
        {
            get
            {
                return ResourceManager.GetString("story18", resourceCulture);
            }
        }

        internal static string story19
        {
            get
            {
                return ResourceManager.GetString("story19", resourceCulture);
            }
        }

        internal static string story2
        {
            get
            {
                return ResourceManager.GetString("story2", resourceCulture);
            }
        }

        internal static string story20
        {
            get
            {
                return ResourceManager.GetString("story20", resourceCulture);
            }
        }

        internal static string story21
        {
            get
            {
                return ResourceManager.GetString("story21", resourceCulture);
            }
        }

        internal static string story22
        {
            get
            {
                return ResourceManager.GetString("story22", resourceCulture);
            }
        }

        internal static string story23
        {
            get
            {
                return ResourceManager.GetString("story23", resourceCulture);
            }
        }

        internal static string story24
        {
            get
            {
                return ResourceManager.GetString("story24", resourceCulture);
            }
        }

        internal static string story25
        {
            get
            {
                return ResourceManager.GetString("story25", resourceCulture);
            }
        }

        internal static string story26
        {
            get
            {
                return ResourceManager.GetString("story26", resourceCulture);
            }
        }

        internal static string story3
        {
            get
            {
                return ResourceManager.GetString("story3", resourceCulture);
            }
        }

        internal static string story4
        {
            get
            {
                return ResourceManager.GetString("story4", resourceCulture);
            }
        }

        internal static string story5
        {
            get
            {
                return ResourceManager.GetString("story5", resourceCulture);
            }
        }

        internal static string story6
        {
            get
            {
                return ResourceManager.GetString("story6", resourceCulture);
            }
        }

        internal static string story7
        {
            get
            {
                return ResourceManager.GetString("story7", resourceCulture);
            }
        }

        internal static string story8
        {
            get
            {
                return ResourceManager.GetString("story8", resourceCulture);
            }
        }

        internal static string story9
        {
            get
            {
                return ResourceManager.GetString("story9", resourceCulture);
            }
        }

        internal static string storyFinishBonusDoodleWithoutGamerTag
        {
            get
            {
                return ResourceManager.GetString("storyFinishBonusDoodleWithoutGamerTag", resourceCulture);
            }
        }

        internal static string storyFinishSecretsNotSolved1
        {
            get
            {
                return ResourceManager.GetString("storyFinishSecretsNotSolved1", resourceCulture);
            }
        }

        internal static string storyFinishSecretsNotSolved2
        {
            get
            {
                return ResourceManager.GetString("storyFinishSecretsNotSolved2", resourceCulture);
            }
        }

        internal static string studio_msg_loadingBackgroundImage
        {
            get
            {
                return ResourceManager.GetString("studio_msg_loadingBackgroundImage", resourceCulture);
            }
        }

        internal static string studio_msg_loadingDoodle
        {
            get
            {
                return ResourceManager.GetString("studio_msg_loadingDoodle", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_holdB
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_holdB", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_holdE
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_holdE", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_holdS
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_holdS", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardA
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardA", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardB
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardB", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardC
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardC", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardDel
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardDel", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardE
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardE", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardEnd
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardEnd", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardF
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardF", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardHome
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardHome", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardM
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardM", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardP
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardP", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_keyboardS
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_keyboardS", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_move
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_move", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_nextOnPage1
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_nextOnPage1", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_nextOnPage2
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_nextOnPage2", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_nextOnPage3
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_nextOnPage3", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_nextOnPage4
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_nextOnPage4", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_panCanvas
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_panCanvas", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_pressA
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_pressA", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_pressC
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_pressC", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_pressDel
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_pressDel", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_pressEnd
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_pressEnd", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_pressF
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_pressF", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_pressHome
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_pressHome", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_pressM
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_pressM", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_pressP
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_pressP", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_rotate
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_rotate", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_selectElements
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_selectElements", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_selectionRectangle
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_selectionRectangle", resourceCulture);
            }
        }

        internal static string studioHelpDialog_msg_zoom
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_msg_zoom", resourceCulture);
            }
        }

        internal static string studioHelpDialog_title
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_title", resourceCulture);
            }
        }

        internal static string studioHelpDialog_title_keyboardShortcuts
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_title_keyboardShortcuts", resourceCulture);
            }
        }

        internal static string studioHelpDialog_title_move
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_title_move", resourceCulture);
            }
        }

        internal static string studioHelpDialog_title_panCanvas
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_title_panCanvas", resourceCulture);
            }
        }

        internal static string studioHelpDialog_title_rotate
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_title_rotate", resourceCulture);
            }
        }

        internal static string studioHelpDialog_title_selectElements
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_title_selectElements", resourceCulture);
            }
        }

        internal static string studioHelpDialog_title_selectionRectangle
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_title_selectionRectangle", resourceCulture);
            }
        }

        internal static string studioHelpDialog_title_zoom
        {
            get
            {
                return ResourceManager.GetString("studioHelpDialog_title_zoom", resourceCulture);
            }
        }

        internal static string tooManyBugs_msg_limitedByTeleportCount
        {
            get
            {
                return ResourceManager.GetString("tooManyBugs_msg_limitedByTeleportCount", resourceCulture);
            }
        }

        internal static string tooManyBugs_msg_limitedByTeleportCount_afterCopy
        {
            get
            {
                return ResourceManager.GetString("tooManyBugs_msg_limitedByTeleportCount_afterCopy", resourceCulture);
            }
        }

        internal static string tooManyBugs_msg_totalLimit
        {
            get
            {
                return ResourceManager.GetString("tooManyBugs_msg_totalLimit", resourceCulture);
            }
        }

        internal static string tooManyBugs_msg_totalLimit_afterCopy
        {
            get
            {
                return ResourceManager.GetString("tooManyBugs_msg_totalLimit_afterCopy", resourceCulture);
            }
        }

        internal static string tooManyBugs_title
        {
            get
            {
                return ResourceManager.GetString("tooManyBugs_title", resourceCulture);
            }
        }

        internal static string tooManyElements_msg
        {
            get
            {
                return ResourceManager.GetString("tooManyElements_msg", resourceCulture);
            }
        }

        internal static string tooManyElements_msg_afterCopy
        {
            get
            {
                return ResourceManager.GetString("tooManyElements_msg_afterCopy", resourceCulture);
            }
        }

        internal static string tooManyElements_title
        {
            get
            {
                return ResourceManager.GetString("tooManyElements_title", resourceCulture);
            }
        }

        internal static string tooManyTeleports_msg_limitedByBugCount
        {
            get
            {
                return ResourceManager.GetString("tooManyTeleports_msg_limitedByBugCount", resourceCulture);
            }
        }

        internal static string tooManyTeleports_msg_limitedByBugCount_afterCopy
        {
            get
            {
                return ResourceManager.GetString("tooManyTeleports_msg_limitedByBugCount_afterCopy", resourceCulture);
            }
        }

        internal static string tooManyTeleports_msg_totalLimit
        {
            get
            {
                return ResourceManager.GetString("tooManyTeleports_msg_totalLimit", resourceCulture);
            }
        }

        internal static string tooManyTeleports_msg_totalLimit_afterCopy
        {
            get
            {
                return ResourceManager.GetString("tooManyTeleports_msg_totalLimit_afterCopy", resourceCulture);
            }
        }

        internal static string tooManyTeleports_title
        {
            get
            {
                return ResourceManager.GetString("tooManyTeleports_title", resourceCulture);
            }
        }

        internal static string topScoresDialog_msg_nextDoodle
        {
            get
            {
                return ResourceManager.GetString("topScoresDialog_msg_nextDoodle", resourceCulture);
            }
        }

        internal static string topScoresDialog_msg_noEntries
        {
            get
            {
                return ResourceManager.GetString("topScoresDialog_msg_noEntries", resourceCulture);
            }
        }

        internal static string topScoresDialog_msg_playerName
        {
            get
            {
                return ResourceManager.GetString("topScoresDialog_msg_playerName", resourceCulture);
            }
        }

        internal static string topScoresDialog_msg_previousDoodle
        {
            get
            {
                return ResourceManager.GetString("topScoresDialog_msg_previousDoodle", resourceCulture);
            }
        }

        internal static string topScoresDialog_msg_tellAFriend
        {
            get
            {
                return ResourceManager.GetString("topScoresDialog_msg_tellAFriend", resourceCulture);
            }
        }

        internal static string topScoresDialog_msg_time
        {
            get
            {
                return ResourceManager.GetString("topScoresDialog_msg_time", resourceCulture);
            }
        }

        internal static string topScoresDialog_title
        {
            get
            {
                return ResourceManager.GetString("topScoresDialog_title", resourceCulture);
            }
        }

        internal static string tutorialHelpBox_msg_1
        {
            get
            {
                return ResourceManager.GetString("tutorialHelpBox_msg_1", resourceCulture);
            }
        }

        internal static string tutorialHelpBox_msg_2
        {
            get
            {
                return ResourceManager.GetString("tutorialHelpBox_msg_2", resourceCulture);
            }
        }

        internal static string tutorialHelpBox_msg_3
        {
            get
            {
                return ResourceManager.GetString("tutorialHelpBox_msg_3", resourceCulture);
            }
        }

        internal static string tutorialHelpBox_msg_4
        {
            get
            {
                return ResourceManager.GetString("tutorialHelpBox_msg_4", resourceCulture);
            }
        }

        internal static string volumeDialog_msg_down
        {
            get
            {
                return ResourceManager.GetString("volumeDialog_msg_down", resourceCulture);
            }
        }

        internal static string volumeDialog_msg_up
        {
            get
            {
                return ResourceManager.GetString("volumeDialog_msg_up", resourceCulture);
            }
        }

        internal static string volumeDialog_msg_volume
        {
            get
            {
                return ResourceManager.GetString("volumeDialog_msg_volume", resourceCulture);
            }
        }

        internal static string volumeDialog_title_music
        {
            get
            {
                return ResourceManager.GetString("volumeDialog_title_music", resourceCulture);
            }
        }

        internal static string volumeDialog_title_soundFX
        {
            get
            {
                return ResourceManager.GetString("volumeDialog_title_soundFX", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
