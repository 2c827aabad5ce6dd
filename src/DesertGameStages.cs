using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class DesertGameStages : MonoBehaviour {

    public class DesertStageCollections {
        public string[] WIDE_2_STAGE_COLLECTION;
        public string[] WIDE_4_STAGE_COLLECTION;
        public string[] WIDE_6_STAGE_COLLECTION;
    }

    public static DesertStageCollections stageCollections;

    /// <summary>
    /// The layouts are parsed once from the bundled JSON and cached in a static field shared by
    /// every instance.
    /// </summary>
    public static void SetupStageCollections() {
        stageCollections = JsonMapper.ToObject<DesertStageCollections>(Resources.Load<TextAsset>("Games/DesertRush/desertGameStageCollection").text);
    }

    /// <summary>
    /// Only widths 2, 4 and 6 are recognised. Any other ID falls back to the 2-wide list.
    /// </summary>
    public static string[] GetStagesCollection(int stageCollectionID) {
        if (stageCollections == null) {
            SetupStageCollections();
        }

        switch (stageCollectionID) {
            case 2:
                return stageCollections.WIDE_2_STAGE_COLLECTION;
            case 4:
                return stageCollections.WIDE_4_STAGE_COLLECTION;
            case 6:
                return stageCollections.WIDE_6_STAGE_COLLECTION;
            default:
                return stageCollections.WIDE_2_STAGE_COLLECTION;
        }
    }

    public static int GetNumberOfStagesInCollection(int stageCollectionID) {
        string[] collection = GetStagesCollection(stageCollectionID);

        return collection.Length;
    }

    /// <summary>
    /// Index 0 is "None". Every later entry is labelled with the width and a 1-based stage number,
    /// in the order 2, then 4, then 6 wide.
    /// </summary>
    public static List<string> GetOptionsForAllStages() {
        if (stageCollections == null) {
            SetupStageCollections();
        }

        List<string> returnList = new List<string>();
        returnList.Add("None");
        for (int i = 0; i < stageCollections.WIDE_2_STAGE_COLLECTION.Length; i++) {
            returnList.Add("2 Wide | " + (i + 1));
        }
        for (int i = 0; i < stageCollections.WIDE_4_STAGE_COLLECTION.Length; i++) {
            returnList.Add("4 Wide | " + (i + 1));
        }
        for (int i = 0; i < stageCollections.WIDE_6_STAGE_COLLECTION.Length; i++) {
            returnList.Add("6 Wide | " + (i + 1));
        }

        return returnList;
    }
}
