/*
 * A world holding its floors and a star tally. AddChild replaces or appends a floor by id, and
 * RemoveChild drops the first floor with a given id. Both then recompute the stars by summing each
 * floor's own recomputed counts.
 */
using UnityEngine;
using System.Collections.Generic;
using PVE;

[System.Serializable]
public class WorldInfo : BaseC
{
    public List<FloorInfo> childs = new List<FloorInfo>();
    public string sceneName = string.Empty;
    public StarsStatus    stars;

    public WorldInfo()
    {

    }

    public void AddChild( FloorInfo child )
    {
        bool exist = false;

        for ( int i = 0; i < childs.Count; i++ )
        {
            // A match copies the fields onto the stored floor instead of swapping objects, so
            // references to it see the update and the passed child is not kept.
            if (  childs[i].id == child.id )
            {
                childs[i].Name= child.Name;
                childs[i].id= child.id;
                childs[i].parentId= child.parentId;
                childs[i].sceneName= child.sceneName;
                childs[i].stars= child.stars;
                exist = true;

                break;
            }
        }

        if ( exist == false )
        {
            childs.Add( child );
        }

        UpdateStars();
    }

    public void RemoveChild( int id )
    {
        for ( int i = 0; i < childs.Count; i++ )
        {
            if ( childs[i].id == id )
            {
                // Only the first match is removed; an unknown id changes nothing except the
                // recount.
                childs.RemoveAt( i );
                break;
            }
        }
        UpdateStars();
    }

    public bool CheckExistence( int id)
    {
        for ( int i = 0; i < childs.Count; i++ )
        {
            if ( childs[i].id == id )
            {
                return true;
            }
        }

        return false;
    }

    public void UpdateStars()
    {
        // Totals are reset and rebuilt, so repeated calls agree: floors at 2 of 3 and 1 of 3 give
        // 3 of 6.
        stars.current = 0;
        stars.total = 0;

        for ( int i = 0; i < childs.Count; i++ )
        {
            childs[i].UpdateStars();
            stars.current += childs[i].stars.current;
            stars.total += childs[i].stars.total;
        }
    }
}
