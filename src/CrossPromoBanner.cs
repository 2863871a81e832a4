/*
 * Shows a banner that promotes another game. ShowBanner downloads a text list, Init parses it into
 * tempBase and drops this app's own entry, and then one entry is picked at random. Its image is
 * downloaded into uiBannerImg and the parent Canvas is enabled, and its store link is kept in
 * bannerAppURL until BtnBanner opens it and hides the Canvas. Start runs this at most once per
 * install.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CrossPromoBanner : MonoBehaviour {
    public bool showOnStart = false;
    public float delay;

    public bool removeThisApp;

    public string bannerServerURL;
    protected string bannerAppURL;
    public Image uiBannerImg;

    /// <summary>
    /// Looked up on every access as the nearest Canvas on this object or its parents; enabling it
    /// is what makes the banner visible.
    /// </summary>
    protected Canvas CanvasBanner {
        get { return this.transform.GetComponentInParent<Canvas>(); }
    }

    public struct CrossGame {
        public string img;
        public string bundle;
        public string iosId;

        public CrossGame(string _img, string _bundle, string _iosId = "") {
            img = _img;
            bundle = _bundle;
            iosId = _iosId;
        }

        public string GetUrl() {
            return string.Format("market://details?id={0}", bundle);
        }
    }

    public List<CrossGame> tempBase = new List<CrossGame>();

    void Start() {
        if (showOnStart) {
            // The flag is set before showing, so later launches skip the banner even if the
            // download fails.
            if (PlayerPrefs.GetInt("showPromo", 0) == 0) {
                PlayerPrefs.SetInt("showPromo", 1);
                Show();
            }
        } else {
            // With delay at -1, a later Show call waits the fallback 0.15 seconds.
            delay = -1;
        }
    }

    public void Show() {
        StartCoroutine("ShowBanner");
    }

    IEnumerator ShowBanner() {
        string platform = "android";

        yield return new WaitForSeconds(delay > 0 ? delay : 0.15f);
        // bannerServerURL is a format string: {0} gets the bundle identifier's second segment and
        // {1} gets "android".
        string url = string.Format(bannerServerURL, GetCompanyName(),platform);
        WWW wwwText = new WWW(url);
        yield return wwwText;

        if (wwwText.text == string.Empty) {
            yield break;
        }
        Init(wwwText.text);

        if (tempBase.Count == 0) {
            yield break;
        }

        int selectId = Random.Range(0, tempBase.Count);
        WWW www = new WWW(tempBase[selectId].img);
        yield return www;

        uiBannerImg.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(www.texture.width / 2, www.texture.height / 2));
        CanvasBanner.enabled = true;

        bannerAppURL = tempBase[selectId].GetUrl();
    }

    public void BtnBanner() {
        Debug.Log("OPEN " + bannerAppURL);
        Application.OpenURL(bannerAppURL);
        CanvasBanner.enabled = false;
    }

    void Init(string _txtFile) {
        tempBase = new List<CrossGame>();
        // Splitting on both CR and LF leaves empty entries between CRLF pairs, and the loop skips
        // them.
        string[] games = _txtFile.Split('\r', '\n');
        for (int i = 0; i < games.Length; i++) {
            if (games[i] != string.Empty) {
                // Each line is "image;bundle" with an optional third field, separated by ';' or
                // ','; a non-empty line needs at least two fields.
                string[] game = games[i].Split(';', ',');
                tempBase.Add(new CrossGame(game[0], game[1], game.Length > 2 ? game[2] : string.Empty));
            }
        }
        RemoveThis();
    }

    void RemoveThis() {
        if (removeThisApp) {
            // Only the first entry whose bundle equals the lowercased identifier is removed, and
            // the comparison is case-sensitive, so list bundles must be lowercase to match.
            string bundle = Application.bundleIdentifier.ToLower();
            for (int i = 0; i < tempBase.Count; i++) {
                if (tempBase[i].bundle.Equals(bundle)) {
                    tempBase.Remove(tempBase[i]);
                    break;
                }
            }
        }
    }

    public string GetCompanyName() {
        // Returns the second dot-separated segment, e.g. "com.a.b" gives "a"; the identifier must
        // contain a dot.
        return Application.bundleIdentifier.Split('.')[1];
    }
}
