/*
 * Reads the cross-promo manifest with System.Text.Json. TryParseJson builds a new CrossPromo with
 * one App per entry of "apps" and reads "version". Only if both succeed are Version and crossPromo
 * replaced. Any exception is logged and returns false, so the previous values stay. Callers then
 * use the index getters, and can mark apps with SetEnabled and drop them with RemoveAllDisabled.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Plugins.Extensions.CrossPromoModule.Classes
{
    /// <summary>
    /// Reads the cross-promo manifest:
    /// {"version": "3", "apps": [{"title", "description", "package", "link", "picture"}, ...]}.
    /// </summary>
    public class JsonParser
    {
        /// <summary>
        /// One shared instance; its fields hold the last manifest that parsed.
        /// </summary>
        public static readonly JsonParser Instance = new JsonParser();

        /// <summary>
        /// Null until the first successful TryParseJson.
        /// </summary>
        public CrossPromo crossPromo;
        public string Version;

        /// <summary>The promoted apps; a disabled app is dropped by RemoveAllDisabled.</summary>
        public class CrossPromo
        {
            public class App
            {
                public string Title;
                public string Description;
                public string Package;
                public string Link;
                public string Picture;
                /// <summary>
                /// Every parsed app starts enabled; only SetEnabled changes this.
                /// </summary>
                public bool Enabled = true;
            }

            public readonly List<App> Apps = new List<App>();

            public int GetLength()
            {
                return Apps.Count;
            }

            /// <summary>
            /// Like every getter here, an index outside 0..GetLength()-1 throws
            /// ArgumentOutOfRangeException from the list.
            /// </summary>
            public string GetPictureName(int index)
            {
                return Apps[index].Picture;
            }

            public string GetPackage(int index)
            {
                return Apps[index].Package;
            }

            public string GetLink(int index)
            {
                return Apps[index].Link;
            }

            public string GetTitle(int index)
            {
                return Apps[index].Title;
            }

            public string GetDescription(int index)
            {
                return Apps[index].Description;
            }

            public void SetEnabled(int index, bool enabled)
            {
                Apps[index].Enabled = enabled;
            }

            public void RemoveAllDisabled()
            {
                // The remaining apps shift down, so an index taken before this call may name a
                // different app afterwards.
                Apps.RemoveAll(a => !a.Enabled);
            }
        }

        /// <summary>
        /// Fills Version and crossPromo from the manifest; false when the text is not a manifest.
        /// </summary>
        public bool TryParseJson(string json)
        {
            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    var root = document.RootElement;
                    // Built apart from crossPromo, so a failure partway through leaves the earlier
                    // manifest in place.
                    var promo = new CrossPromo();
                    // A missing "apps" throws KeyNotFoundException, and a non-array throws
                    // InvalidOperationException; both are caught below.
                    foreach (var app in root.GetProperty("apps").EnumerateArray())
                    {
                        promo.Apps.Add(new CrossPromo.App
                        {
                            Title = Text(app, "title"),
                            Description = Text(app, "description"),
                            Package = Text(app, "package"),
                            Link = Text(app, "link"),
                            Picture = Text(app, "picture")
                        });
                    }
                    // A number or a string: ToString gives the text of either.
                    Version = root.GetProperty("version").ToString();
                    crossPromo = promo;
                    return true;
                }
            }
            catch (System.Exception e)
            {
                // A null text also lands here, because JsonDocument.Parse throws
                // ArgumentNullException.
                Debug.LogError("[JsonParser] not a cross-promo manifest: " + e.Message);
                return false;
            }
        }

        /// <summary>The string field, or an empty string when the app lacks it.</summary>
        private static string Text(JsonElement app, string name)
        {
            JsonElement value;
            // A numeric value makes GetString throw, which fails the whole parse; a JSON null
            // gives null, not an empty string.
            return app.TryGetProperty(name, out value) ? value.GetString() : string.Empty;
        }
    }
}
