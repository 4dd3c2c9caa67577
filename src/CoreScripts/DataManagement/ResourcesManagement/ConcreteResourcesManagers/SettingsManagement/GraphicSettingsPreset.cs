/*
 * Turns a shadow quality level from 0 to 3 and a texture mode into the concrete Unity quality
 * values that SettingsManager copies into QualitySettings, and serializes the levels back to JSON.
 * The shadow setter expands one integer into six properties at once. The getter recovers that
 * integer from ShadowResolution alone, which works because each level uses a distinct resolution
 * whose enum value equals the level.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers.SettingsManagement
{
    public class GraphicSettingsPreset
    {
        public ShadowQuality Shadows { get; private set; }

        public ShadowProjection ShadowProjection { get; private set; }

        public float ShadowDistance { get; private set; }

        public ShadowResolution ShadowResolution { get; private set; }

        public float ShadowNearPlaneOffset { get; private set; }

        public int ShadowCascades { get; private set; }

        /// <summary>
        /// Copied to QualitySettings.masterTextureLimit, where 0 is full texture size and each step
        /// up halves it.
        /// </summary>
        public int MasterTextureLimit { get; private set; }

        public int GrassAmount;

        public bool UseDeferredRendering;

        public bool UseFpsLimit;

        public bool UseFullScreenRes;

        public GraphicSettingsPreset(JSONObject json)
        {
            // Shadows default to the highest level when the key is missing.
            ShadowsQuality = MyJsonHelper.GetIntField(json, "shadows", 3);
            TextureResolutionMode = MyJsonHelper.GetIntField(json, "texture_resolution");
            // Passing the field as its own default keeps its initial value of 0 when the key is
            // absent.
            GrassAmount = MyJsonHelper.GetIntField(json, "grass_amount", GrassAmount);
            UseDeferredRendering = MyJsonHelper.GetBoolField(json, "use_deferred_rendering");
            UseFpsLimit = MyJsonHelper.GetBoolField(json, "use_fps_limit");
            UseFullScreenRes = MyJsonHelper.GetBoolField(json, "use_full_screen_res", true);
        }

        #region Graphics Quality Caps API

        /// <summary>
        /// Round-trip example: setting 2 assigns ShadowResolution.High, whose enum value is 2, so
        /// the getter returns 2. A value outside 0..3 matches no case and leaves every shadow
        /// property as it was.
        /// </summary>
        public int ShadowsQuality
        {
            get
            {
                return (int) ShadowResolution;
            }
            set
            {
                switch (value)
                {
                    case 0:
                        Shadows = ShadowQuality.Disable;
                        ShadowProjection = ShadowProjection.CloseFit;
                        ShadowDistance = 0;
                        ShadowResolution = ShadowResolution.Low;
                        ShadowNearPlaneOffset = 0;
                        ShadowCascades = 0;
                        break;
                    case 1:
                        Shadows = ShadowQuality.HardOnly;
                        ShadowProjection = ShadowProjection.CloseFit;
                        ShadowDistance = 15;
                        ShadowResolution = ShadowResolution.Medium;
                        ShadowNearPlaneOffset = 3.0f;
                        ShadowCascades = 0;
                        break;
                    case 2:
                        Shadows = ShadowQuality.All;
                        ShadowProjection = ShadowProjection.StableFit;
                        ShadowDistance = 50.0f;
                        ShadowResolution = ShadowResolution.High;
                        ShadowNearPlaneOffset = 10.0f;
                        ShadowCascades = 2;
                        break;
                    case 3:
                        Shadows = ShadowQuality.All;
                        ShadowProjection = ShadowProjection.StableFit;
                        ShadowDistance = 100.0f;
                        ShadowResolution = ShadowResolution.VeryHigh;
                        ShadowNearPlaneOffset = 15.0f;
                        ShadowCascades = 4;
                        break;
                }
            }
        }

        public int TextureResolutionMode
        {
            get
            {
                return MasterTextureLimit;
            }
            set
            {
                // Out-of-range values are ignored and the previous limit is kept.
                if (value >=0 && value <= 2)
                    MasterTextureLimit = value;
            }
        }

        #endregion

        #region Serialization

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("shadows", ShadowsQuality);
            json.AddField("texture_resolution", TextureResolutionMode);
            json.AddField("grass_amount", GrassAmount);
            json.AddField("use_deferred_rendering", UseDeferredRendering);
            json.AddField("use_fps_limit", UseFpsLimit);
            json.AddField("use_full_screen_res", UseFullScreenRes);

            return json;
        }

        #endregion

        #region Editor Methods

        /// <summary>
        /// Restores the highest shadows, full texture size, no grass, forward rendering, the FPS
        /// limit on and full-screen resolution.
        /// </summary>
        public void Reset()
        {
            ShadowsQuality = 3;
            TextureResolutionMode = 0;
            GrassAmount = 0;
            UseDeferredRendering = false;
            UseFpsLimit = true;
            UseFullScreenRes = true;
        }

        #endregion
    }
}
