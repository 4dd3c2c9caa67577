/*
 * Stores one placed furniture piece as a JSON object with item_name, is_free, parent_room_id,
 * position and rotation fields, reading them in the constructor and writing them in
 * GetSerializedJson.
 */
using static CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles.MyJsonHelper;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems
{
    public class FurnitureItemPlacedSaveModel
    {
        public ItemBase Item;
        public bool IsFree;
        public string ParentRoomId;
        public Vector3 Position;
        public Vector3 Rotation;
        
        public FurnitureItemPlacedSaveModel(JSONObject saveData = null)
        {
            // A null object leaves every field at its default, so Item stays null until the caller
            // sets it before serializing.
            if (saveData != null)
            {
                // The item is looked up in ItemBasePool by the name that GetSerializedJson writes
                // from Names[0], so saved pieces load only while that first name is unchanged.
                Item = ItemBasePool.Instance.GetItem(saveData.GetStringField("item_name"));
                IsFree = saveData.GetBoolField("is_free");
                ParentRoomId = saveData.GetStringField("parent_room_id");
                Position = saveData.GetVector3Field("position");
                Rotation = saveData.GetVector3Field("rotation");
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();

            jsonObject.AddField("item_name", Item.Names[0]);
            jsonObject.AddField("is_free", IsFree);
            jsonObject.AddField("parent_room_id", ParentRoomId);
            jsonObject.AddVector3(Position, "position");
            jsonObject.AddVector3(Rotation, "rotation");

            return jsonObject;
        }
    }
}
