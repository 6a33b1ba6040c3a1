/*
 * Downloads a JSON manifest of promoted apps from a configured folder, parses it, and prepares one
 * sprite per app for a promo UI. Parsed entries live in one shared object that all getters index
 * by position, capped at MAX_APPS. When the cached version on disk matches the manifest, sprites
 * are rebuilt from saved pictures; otherwise entries that IsAppInstalled reports as installed are
 * removed, and each picture is downloaded, saved to disk and turned into a sprite. IsLoaded
 * becomes true only once every sprite is ready. One instance persists across scenes.
 */
using System;
using Plugins.Extensions.CrossPromoModule.Classes;
using UnityEngine;
using CrossPromo = Plugins.Extensions.CrossPromoModule.Classes.JsonParser.CrossPromo;

namespace Plugins.Extensions.CrossPromoModule
{
    public class CrossPromoManager : MonoBehaviour
    {
        /// <summary>
        /// GetCount clamps to this and the sprite array is sized by it, so sprite indexes stay
        /// below 10.
        /// </summary>
        public const int MAX_APPS = 10;

        /// <summary>
        /// Set false in Start and true only when all sprites are ready; callers can poll it before
        /// reading pictures.
        /// </summary>
        [HideInInspector] public bool IsLoaded;
        public static CrossPromoManager Instance;
        private int _countLoadingSprites;
        private CrossPromoOnDisk _crossPromoOnDisk;
        private CrossPromo _crossPromoArray;
        [SerializeField] private string folderPath = "http://203.0.113.10/crosspromo/";
        private string formatImage = ".png";

        private readonly Sprite[] _sprite = new Sprite[MAX_APPS];

        private string Url => folderPath + "manifest.json";

        /// <summary>
        /// Folder path, then the entry's picture name, then .png; a picture named icon1 gives the
        /// folder path followed by icon1.png.
        /// </summary>
        public string GetUrlImage(int number)
        {
            return folderPath + _crossPromoArray.GetPictureName(number) + formatImage;
        }

        public string GetNameImage(int number)
        {
            return _crossPromoArray.GetPictureName(number);
        }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // The duplicate is removed at once, so its Start never runs and no second download
                // begins.
                DestroyImmediate(gameObject);
            }
        }

        private void Start()
        {
            IsLoaded = false;
            // Runs as a coroutine; OnLoadedJson receives the text when it arrives.
            StartCoroutine(Downloader.Instance.LoadingText(Url, OnLoadedJson));
        }

        public void OnLoadedJson(string json)
        {
            // Null or empty text ends loading with IsLoaded left false.
            if (string.IsNullOrEmpty(json))
            {
                return;
            }

            D.Plain("[CrpssPromoManager] Loaded json=" + json).Green.Log();

            if (!JsonParser.Instance.TryParseJson(json))
            {
                return;
            }

            _crossPromoArray = JsonParser.Instance.crossPromo;
            D.Plain("[CrpssPromoManager] Parse json ok. count apps=" + GetCount()).Green.Log();
            D.Plain("[CrpssPromoManager] Ver=" + JsonParser.Instance.Version).Green.Log();

            _crossPromoOnDisk = new CrossPromoOnDisk();

            // A matching version tries the disk first; if any picture is missing, LoadFromDisk
            // returns false and control falls through to a fresh download.
            if (_crossPromoOnDisk.IsSameVersion(JsonParser.Instance.Version))
            {
                IsLoaded = LoadFromDisk();

                if (IsLoaded) return;
            }

            // With zero entries nothing is downloaded and IsLoaded stays false.
            if (GetCount() > 0)
            {
                for (var i = 0; i < GetCount(); i++)
                {
                    _crossPromoArray.SetEnabled(i, !IsAppInstalled(_crossPromoArray.GetPackage(i)));
                }

                // Drops entries that were marked disabled, so later GetCount calls count only the
                // remaining entries.
                _crossPromoArray.RemoveAllDisabled();

                D.Plain("[CrpssPromoManager] count apps after removed disabled=" + GetCount()).Green.Log();
                OnJsonLoaded();
            }
        }

        public string GetLink(int number)
        {
            return _crossPromoArray.GetLink(number);
        }

        public int GetCount()
        {
            // Needs parsed data first. A manifest of 14 entries gives 10, and one of 3 gives 3.
            return _crossPromoArray.GetLength() <= MAX_APPS ? _crossPromoArray.GetLength() : MAX_APPS;
        }

        public string GetTitle(int number)
        {
            return _crossPromoArray.GetTitle(number);
        }

        public string GetDescription(int number)
        {
            return _crossPromoArray.GetDescription(number);
        }

        public string GetPackage(int number)
        {
            return _crossPromoArray.GetPackage(number);
        }

        public Sprite GetPicture(int number)
        {
            // Returns null for an index whose sprite is not ready yet.
            return _sprite[number];
        }

        public void OpenAppLink(int number)
        {
            // Prefers the entry's own link; if there is none, it opens a store page built from the
            // package id.
            if (!string.IsNullOrEmpty(GetLink(number)))
                Application.OpenURL(GetLink(number));
            else
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + GetPackage(number));
        }

        /// <summary>
        /// Stops at the first missing picture and returns false, so a partial cache leads to a full
        /// download; sprites already built are overwritten when the downloads arrive.
        /// </summary>
        private bool LoadFromDisk()
        {
            for (var i = 0; i < GetCount(); i++)
            {
                D.Plain("[CrossPromoManager] load sprite from disk=" + (i + 1) + "/" + GetCount()).Green.Log();
                var pic = _crossPromoOnDisk.LoadPicture(GetNameImage(i));

                if (pic == null)
                {
                    return false;
                }

                _sprite[i] = Sprite.Create(pic, new Rect(0, 0, pic.width, pic.height), new Vector2(0.5f, 0.5f));
            }

            return true;
        }

        private void OnJsonLoaded()
        {
            _countLoadingSprites = 0;

            for (var i = 0; i < GetCount(); i++)
            {
                D.Plain("[CrossPromoManager] start load sprite =" + (i + 1) + "/" + GetCount()).Green.Log();
                // All downloads start together; each completion calls OnLoadedTexture with its
                // index, in any order.
                StartCoroutine(Downloader.Instance.LoadingResource(GetUrlImage(i), i, OnLoadedTexture));
            }
        }

        private void OnLoadedTexture(Texture2D texture, int number)
        {
            // A failed download is not counted, so after one failure the counter cannot reach
            // GetCount and IsLoaded stays false.
            if (texture == null)
            {
                return;
            }

            // Saving by picture name lets a later run with the same version rebuild this sprite
            // through LoadFromDisk.
            _crossPromoOnDisk.SavePicture(GetNameImage(number), texture);
            _sprite[number] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));
            _countLoadingSprites++;

            D.Plain("[CrossPromoManager] loaded sprite =" + _countLoadingSprites + "/" + GetCount()).Green.Log();
            if (_countLoadingSprites >= GetCount())
                IsLoaded = true;
        }

        public bool IsAppInstalled(string bundleID)
        {
            return false;
        }
    }
}
