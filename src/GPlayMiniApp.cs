/*
 * Signs the player in to Google Play Games on demand, loads the profiles for a fixed list of user
 * IDs and shows one row per profile under a grid. The click handler authenticates if needed and
 * then calls LoadUsers. The loaded profiles are copied and a flag is raised, and the next Update
 * consumes the flag to destroy the old rows and build new ones from the item prefab. The click
 * handler needs Start to have cached the platform instance first.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GPlayMiniApp : MonoBehaviour
{
    private PlayGamesPlatform _gplay;

    public GameObject itemPrefab;

    public GridSizeAdaptor scrollAdaptor;

    /// <summary>
    /// Set by OnProfilsLoaded and cleared by UpdateProfils, so each finished load rebuilds the rows
    /// once.
    /// </summary>
    private bool _canUpdateProfils = false;
    /// <summary>
    /// The only IDs ever requested: OnIDRequestDone passes this array to LoadUsers.
    /// </summary>
    string[] _userIDs = new string[] { "100000000000000000001" };
    private IUserProfile[] _profils;
    private List<GPlayMiniAppItem> profilsItems = new List<GPlayMiniAppItem>();

    void Start()
    {
        this._gplay = PlayGamesPlatform.Instance;
    }

    void Update()
    {
        if (this._canUpdateProfils)
            this.UpdateProfils();
    }

    public void OnGetProfilClick()
    {
        if(!this._gplay.localUser.authenticated)
        {
            // Authentication is asynchronous, so profiles are only requested from inside the
            // callback on success. A failure only logs.
            this._gplay.localUser.Authenticate((bool success) =>
            {
                if(success)
                {
                    Debug.Log("GPlayMiniApp::OnGetProfilClick : Auth success");
                    this.OnAuthenticateSuccess();
                }
                else
                {
                    Debug.Log("GPlayMiniApp::OnGetProfilClick : Auth Fail");
                }
            });
        }
        else
        {
            Debug.Log("GPlayMiniApp::OnGetProfilClick : Allready Auth");
            this.OnAuthenticateSuccess();
        }

    }

    private void OnAuthenticateSuccess()
    {
        // Reached both after a fresh sign-in and when already signed in, so both paths end in the
        // same profile request.
        this.OnIDRequestDone(true, this._userIDs);
    }

    private void OnIDRequestDone(bool success, string[] IDs)
    {
        if(success)
        {
            this._gplay.LoadUsers(this._userIDs, this.OnProfilsLoaded);
        }
    }

    private void OnProfilsLoaded(IUserProfile[] profils)
    {
        // The profiles are copied into an array owned by this component, and the flag hands them
        // to the next Update.
        this._profils = new IUserProfile[profils.Length];
        profils.CopyTo(this._profils, 0);
        this._canUpdateProfils = true;
    }

    private void UpdateProfils()
    {
        // Old rows are destroyed and forgotten before the new set is built, so rows do not pile up
        // across loads.
        this._canUpdateProfils = false;
        for (int cpt = 0; cpt < this.profilsItems.Count; ++cpt)
        {
            Destroy(this.profilsItems[cpt].gameObject);
        }
        this.profilsItems.Clear();

        for (int cpt = 0; cpt < this._profils.Length; ++cpt)
        {
            GPlayMiniAppItem item = Instantiate(this.itemPrefab).GetComponent<GPlayMiniAppItem>();
            item.Refresh(this._profils[cpt]);
            // SetParent keeps the world transform by default, so the scale is reset to one
            // afterwards to keep the row at its prefab size under the grid.
            item.transform.SetParent(this.scrollAdaptor.transform);
            item.transform.localScale = Vector3.one;
            this.profilsItems.Add(item);
        }
        // Marks the adaptor's size as not set once all new children are in place.
        this.scrollAdaptor.isSizeSet = false;
    }

}
