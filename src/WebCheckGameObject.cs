/*
 * Builds outbound promotional links tagged with the hosting page's domain and the game name, and
 * can switch them off on listed hosts. When CheckSiteURL is set, Awake and then Start read the
 * host of Application.absoluteURL into DomainName, and each Clicked method puts it into the query.
 * CheckDomains rebuilds Scale from tagged buttons under the UIRoot. If the page URL contains any
 * ignored domain, it disables those buttons and sets CanClick false, which makes every Clicked
 * method return without opening anything. ZendevexLink opens its fixed address regardless of
 * CanClick.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WebCheckGameObject : MonoBehaviour
{
    
    private string GameName = "KingsGuard";
    public string DomainName;
    public bool CheckSiteURL = true;
    public string[] DomainsToIgnore = {"id.net", "dollmania.com", "y8.com", "pog.com", "gamepost.com", "unitygamehub.com"};
    public GameObject[] MoreGames;
    public List<GameObject> Scale;

    private bool CanClick = true;

    public void Awake()
    {
        ResolvePageAddress();
    }

    public void Start()
    {
        // Runs after Awake and, like it, takes the page host only when CheckSiteURL is set.
        if (CheckSiteURL && Application.absoluteURL.Length > 0)
        {
            Uri uri = new Uri(Application.absoluteURL);
            SetPageAddress(uri.Host);
        }
    }

    public void CheckDomains()
    {
        //Collect all tagged scale buttons
        Scale = new List<GameObject>();

        // FindObjectOfType returns a single UIRoot; only its descendants are searched, inactive
        // ones included because of the true argument.
        UIRoot uiRoot = FindObjectOfType(typeof (UIRoot)) as UIRoot;
        UIButtonScale[] kids = uiRoot.GetComponentsInChildren<UIButtonScale>(true);
        foreach (UIButtonScale kid in kids)
        {
            if (kid.CompareTag("Y8Scale"))
                Scale.Add(kid.gameObject);
        }

        //Check if we should disable the buttons or not
        foreach (string domain in DomainsToIgnore)
        {
            // This is a substring match against the whole URL, so a listed domain appearing
            // anywhere in the path or query also counts.
            if (Application.absoluteURL.Contains(domain))
            {
                DisableAllMoreGamesButtons();
            }
        }
       
      

        //Check if we should disable the link or not
        foreach (string domain in DomainsToIgnore)
        {
            if (Application.absoluteURL.Contains(domain))
            {
                CanClick = false;
            }
        }
        
    }

    public void ResolvePageAddress()
    {
        // An empty absoluteURL, as when not running in a web page, leaves DomainName at its
        // serialized value; new Uri would throw on an empty string.
        if (!CheckSiteURL || Application.absoluteURL.Length == 0) return;

        Uri uri = new Uri(Application.absoluteURL);
        SetPageAddress(uri.Host);
    }

    public void SetPageAddress(string address)
    {
        DomainName = address;
    }

    public void ClickedPreLoader()
    {
        if (!CanClick) return;

        Application.OpenURL("http://www.y8.com/?utm_source=" + DomainName + "&utm_medium=g_prelogo&utm_campaign=" + GameName);
    }

    public void ClickedMoreGames()
    {
        if (!CanClick) return;
		
		Application.OpenURL("http://www.y8.com/?utm_source=" + DomainName + "&utm_medium=g_moregames&utm_campaign=" + GameName);
    }

    public void ClickedLogo(string campaign = "g_menulogo")
    {
        if (!CanClick) return;

        Application.OpenURL("http://www.y8.com/?utm_source=" + DomainName + "&utm_medium=" + campaign + "&utm_campaign=" + GameName);
    }

    public void ZendevexLink()
    {
        Application.OpenURL("http://www.id.net");
    }

    public void DisableAllMoreGamesButtons()
    {
        foreach (GameObject obj in Scale)
        {
            // Disabling the scale component and hiding the child named Label leaves the button
            // object itself active.
            if (obj.GetComponent<UIButtonScale>()) obj.GetComponent<UIButtonScale>().enabled = false;
            if (obj.transform.Find("Label")) NGUITools.SetActive(obj.transform.Find("Label").gameObject, false);
           
        }
    }

}
