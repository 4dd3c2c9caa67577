/*
 * Holds the saved state of one placed surface item and converts it to and from JSON using the same
 * six keys. Given null, the constructor leaves every field at its default. GetSerializedJson
 * writes the item by its first name, and the constructor resolves that name back through
 * ItemBasePool.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems
{
    public class SurfacePlacingItemPlacedSaveModel
    {
        public ItemBase Item;
        public bool IsFree;
        public string ParentRoomId;
        public Vector3 Position;
        public Vector3 Rotation;
        public int PaintBucketRetriesLeft;

        ///<summary>SurfacePlacingItemPlacedSaveModel constructor</summary>
        ///<param name="saveData">JSON object with save data, if null default values will be used</param>
        public SurfacePlacingItemPlacedSaveModel(JSONObject saveData = null)
        {
            if (saveData != null)
            {
                // A missing item_name makes the pool lookup use an empty string.
                Item = ItemBasePool.Instance.GetItem(MyJsonHelper.GetStringField(saveData, "item_name", string.Empty));
                IsFree = MyJsonHelper.GetBoolField(saveData, "is_free");
                ParentRoomId = MyJsonHelper.GetStringField(saveData, "parent_room_id", string.Empty);
                Position = MyJsonHelper.GetVector3Field(saveData, "position");
                Rotation = MyJsonHelper.GetVector3Field(saveData, "rotation");
                PaintBucketRetriesLeft = MyJsonHelper.GetIntField(saveData, "paint_bucket_retries_left");
            }
        }

        /// <summary>
        /// Item must be set before this is called, since its first name is written. It is virtual
        /// so derived models can add their own fields.
        /// </summary>
        public virtual JSONObject GetSerializedJson()
        {
            JSONObject result = new JSONObject();
            result.AddField("item_name", Item.Names[0]);
            result.AddField("is_free", IsFree);
            result.AddField("parent_room_id", ParentRoomId);
            MyJsonHelper.AddVector3(result, Position, "position");
            MyJsonHelper.AddVector3(result, Rotation, "rotation");
            result.AddField("paint_bucket_retries_left", PaintBucketRetriesLeft);
            return result;
        }
    }
}
