/*
 * Holds the shared adventure settings that AdvCommandIO.ReadCommonSettings fills: icon ids per
 * character name, screen positions per position id, and the list of cue sheets.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jallalio.Adv
{
    // アドベンチャー共通設定
    public class AdvCommonCharacterSettings
    {
        /// <summary>
        /// Both strings default to empty until ReadCommonSettings copies icon_id and icon_bg in.
        /// </summary>
        private string iconId = string.Empty;
        private string iconBackground = string.Empty;

        public AdvCommonCharacterSettings()
        {

        }

        public string IconId
        {
            get { return iconId; }
            set { iconId = value; }
        }

        public string IconBackground
        {
            get { return iconBackground; }
            set { iconBackground = value; }
        }
    }

    public class AdvCommonPositionSettings
    {
        /// <summary>
        /// Built from the x and y arguments of a Position command.
        /// </summary>
        private Vector2 position = Vector2.zero;

        public AdvCommonPositionSettings()
        {

        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
    }

    public class AdvCommonLoadCueSheetSettings
    {
        private string sheetName = string.Empty;
        /// <summary>
        /// ReadCommonSettings sets only SheetName, so this stays false for settings read from XML.
        /// </summary>
        private bool isBuildIn;

        public AdvCommonLoadCueSheetSettings()
        {

        }

        public AdvCommonLoadCueSheetSettings(string sheet)
        {
            this.sheetName = sheet;
        }

        public string SheetName
        {
            get { return sheetName; }
            set { sheetName = value; }
        }

        public bool IsBuildIn
        {
            get { return isBuildIn; }
            set { isBuildIn = value; }
        }
    }

    /// <summary>
    /// アドベンチャー共通設定
    /// </summary>
    public class AdvCommonSettings
    {
        /// <summary>
        /// The collections are created once and exposed without setters, so callers add to these
        /// same instances.
        /// </summary>
        private Dictionary<string, AdvCommonCharacterSettings> characterSettings = new Dictionary<string, AdvCommonCharacterSettings>();
        private Dictionary<string, AdvCommonPositionSettings> positionSettings = new Dictionary<string, AdvCommonPositionSettings>();
        private List<AdvCommonLoadCueSheetSettings> cueSheetList = new List<AdvCommonLoadCueSheetSettings>();

        public AdvCommonSettings()
        {

        }

        /// <summary>
        /// Keyed by char_name; ReadCommonSettings skips entries with an empty name.
        /// </summary>
        public Dictionary<string, AdvCommonCharacterSettings> CharacterSettings
        {
            get { return characterSettings; }
        }

        public Dictionary<string, AdvCommonPositionSettings> PositionSettings
        {
            get { return positionSettings; }
        }

        /// <summary>
        /// Keeps load_cue_sheet commands in file order, including duplicates.
        /// </summary>
        public List<AdvCommonLoadCueSheetSettings> CueSheetList
        {
            get { return cueSheetList; }
        }
    }
}
