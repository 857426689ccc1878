using System;
using System.Collections.Generic;

namespace PVE
{
    /// <summary>
    /// What a place of the adventure map is: a world, one of its floors, or a stage of a floor.
    /// </summary>
    public enum MapType
    {
        World,
        Floor,
        Stage
    }

    /// <summary>
    /// Stars won out of the stars to win.
    /// </summary>
    [Serializable]
    public struct StarsStatus
    {
        public int current;
        public int total;
    }

    /// <summary>
    /// A floor of a world: its stages, in order, and a star total summed from them.
    /// </summary>
    [Serializable]
    public class FloorInfo : BaseC
    {
        public int parentId;
        public string sceneName = string.Empty;
        public StarsStatus stars;
        public List<StageInfo> childs = new List<StageInfo>();

        public void UpdateStars()
        {
            stars.current = 0;
            stars.total = 0;

            for (int i = 0; i < childs.Count; i++)
            {
                stars.current += childs[i].stars.current;
                stars.total += childs[i].stars.total;
            }
        }
    }
}
