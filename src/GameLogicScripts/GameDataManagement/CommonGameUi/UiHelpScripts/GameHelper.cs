/*
 * Static helpers shared by UI and game code: sizing and atlas lookup for NGUI sprites, time-span
 * text, small float and angle math, material lookup on renderers, and random points on terrain.
 * SetSprite and GetSpriteName resolve a sprite data key through AtlasManager.SpritesData to an
 * atlas name and a sprite name. SetSprite also caches the display manager's atlas manager in a
 * static field on first use.
 */
using System;
using CoreScripts.DisplayManagement;
using CoreScripts.DisplayManagement.UiManagement.SpiteAtlasManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts
{
    public static class GameHelper
    {
        private static AtlasManager _atlasManager;

        public static void SetSpriteSizeByHeight(UISprite sprite, int height, int maxWidth = 0)
        {
            // Made pixel-perfect first, so the width and height read below are the sprite's native
            // size.
            sprite.MakePixelPerfect();
            var pictureToHeight = sprite;
            // Example: native 100x50 scaled to height 100 gives k = 2 and width 200. With maxWidth
            // 150, d is about 1.33, so width becomes 150 and height 75; results are truncated to
            // int.
            var k = (float)height / pictureToHeight.height;
            sprite.height = height;
            var width = pictureToHeight.width * k;
            sprite.width = (int)width;

            if (maxWidth > 0)
            {
                if (sprite.width > maxWidth)
                {
                    var d = (float)sprite.width / maxWidth;
                    sprite.width = maxWidth;
                    var h = (int)(sprite.height / d);
                    sprite.height = h;
                }
            }
        }

        public static string GetLocalizedTimeSpan(TimeSpan timeSpan)
        {
            // Uses the Hours component (0–23), so days are dropped: 90000 seconds print as "h: 1
            // m: 0 s: 0".
            return string.Format("h: {0} m: {1} s: {2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        public static string GetLocalizedTimeSpan(float seconds)
        {
            var timeSpan = TimeSpan.FromSeconds(seconds);
            return GetLocalizedTimeSpan(timeSpan);
        }

        public static float ConstrainToPlusMinusOne(float inputValue)
        {
            if (inputValue < -1f)
                inputValue = -1f;
            if (inputValue > 1f)
                inputValue = 1f;
            return inputValue;
        }

        public static int InterpolateIntValue(int fromValue, int toValue, float interpolation)
        {
            // When fromValue is larger than toValue, the start value comes back without
            // interpolation. Otherwise, 0 to 10 at 0.55 gives 5, truncated.
            if (fromValue > toValue)
                return fromValue;

            return fromValue + (int)(interpolation * (toValue - fromValue));
        }

        public static float LeadFloatToFloat(float source, float target, float timeDelta, float changeTime = 1f)
        {
            // Steps source toward target by timeDelta / changeTime without passing it, so
            // changeTime is the time to move one unit. Example: source 0, target 1, timeDelta 0.25
            // and changeTime 0.5 give 0.5. A changeTime of 0 makes the step infinite, which lands
            // exactly on target.
            if (source > target)
            {
                var resultValue = source - timeDelta / changeTime;
                if (resultValue < target)
                    resultValue = target;
                return resultValue;
            }
            else if (source < target)
            {
                var resultValue = source + timeDelta / changeTime;
                if (resultValue > target)
                    resultValue = target;
                return resultValue;
            }

            return source;
        }

        public static float ClampToPlusMinus180Degrees(float inputAngle)
        {
            // Adds or subtracts 360 once, so 270 becomes -90 but 540 becomes 180; -180 and 180 are
            // kept.
            if (inputAngle < -180)
                return inputAngle + 360f;
            if (inputAngle > 180)
                return inputAngle - 360f;
            return inputAngle;
        }

        public static Vector3 ConstrainRotationTo180Deg(Vector3 inputValue)
        {
            return new Vector3(ClampToPlusMinus180Degrees(inputValue.x), ClampToPlusMinus180Degrees(inputValue.y), ClampToPlusMinus180Degrees(inputValue.z));
        }

        public static void SetSprite(this UISprite sprite, string spriteDataKey)
        {
            // Cached in a static field after the first lookup that finds it; while none is found,
            // the call does nothing.
            if (_atlasManager == null)
            {
                _atlasManager = DisplayManager.Instance.AtlasManager;
            }

            if (_atlasManager != null)
            {
                if (string.IsNullOrEmpty(spriteDataKey))
                {
                    Debug.LogError("spriteDataKey is Null");
                    return;
                }

                // An unknown key logs an error and leaves the sprite's atlas and name unchanged.
                if (AtlasManager.SpritesData.ContainsKey(spriteDataKey))
                {
                    var spriteData = AtlasManager.SpritesData[spriteDataKey];
                    sprite.atlas = _atlasManager.GetAtlasByName(spriteData.AtlasName);
                    sprite.spriteName = spriteData.SpriteName;
                }
                else
                {
                    Debug.LogError("SpriteData key NOT FOUND " + spriteDataKey);
                }
            }
        }

        public static string GetSpriteName(string spriteDataKey)
        {
            if (AtlasManager.SpritesData.ContainsKey(spriteDataKey))
            {
                var spriteData = AtlasManager.SpritesData[spriteDataKey];
                return spriteData.SpriteName;
            }

            // A missing key returns an empty string after logging.
            Debug.LogError("SpriteData key NOT FOUND " + spriteDataKey);
            return string.Empty;
        }

        public static Material GetMaterialByName(this MeshRenderer renderer, string materialName)
        {
            // Renderer.materials hands out instanced copies, which Unity names with the "
            // (Instance)" suffix, so the plain name is matched in that form. The first match wins,
            // and null means none matched.
            var instanceName = materialName + " (Instance)";
            foreach (var material in renderer.materials)
            {
                if (material.name == instanceName)
                {
                    return material;
                }
            }

            return null;
        }

        public static Vector3 GetRandomPosition(this Terrain terrain)
        {
            // Stays at zero when the terrain or its collider is missing.
            Vector3 point = Vector3.zero;
            if (terrain != null)
            {
                var collider = terrain.GetComponent<Collider>();
                if (collider != null)
                {
                    Vector3 randomPoint = RandomPointInBox(collider.bounds.center, collider.bounds.size);
                    // The height is sampled at the random x and z relative to the terrain, so the
                    // terrain's own height is added to put the point on its surface.
                    randomPoint.y = terrain.SampleHeight(randomPoint) + terrain.transform.position.y;
                    point = randomPoint;
                }
            }

            return point;
        }

        public static Vector3 AbsVector(Vector3 vector)
        {
            // Vector3 is a struct, so only this copy changes and the caller's vector stays as it
            // was.
            vector.x = Mathf.Abs(vector.x);
            vector.y = Mathf.Abs(vector.y);
            vector.z = Mathf.Abs(vector.z);
            return vector;
        }

        private static Vector3 RandomPointInBox(Vector3 center, Vector3 size)
        {
            // Random.value lies in 0..1, so each offset lies within half the size on either side
            // of the center.
            return center + new Vector3(
                (UnityEngine.Random.value - 0.5f) * size.x,
                (UnityEngine.Random.value - 0.5f) * size.y,
                (UnityEngine.Random.value - 0.5f) * size.z
            );
        }
    }
}
