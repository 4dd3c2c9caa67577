/*
 * Stores a placed ceiling item as JSON under item_name, is_free, parent_room_id, position and
 * rotation, and reads it back. The item is saved by its first name and looked up again through
 * ItemBasePool on load. A null argument leaves every field at its default.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems {
    public class CeilingItemPlacedSaveModel {
        public ItemBase Item;
        public bool IsFree;
        public string ParentRoomId;
        public Vector3 Position;
        public Vector3 Rotation;

        public CeilingItemPlacedSaveModel(JSONObject saveData = null) {
            if (saveData != null) {
                // get item
                Item = ItemBasePool.Instance.GetItem(MyJsonHelper.GetStringField(saveData, "item_name", string.Empty));
                // Missing fields fall back to false and empty strings.
                IsFree = MyJsonHelper.GetBoolField(saveData, "is_free", false);
                ParentRoomId = MyJsonHelper.GetStringField(saveData, "parent_room_id", string.Empty);
                Position = MyJsonHelper.GetVector3Field(saveData, "position");
                Rotation = MyJsonHelper.GetVector3Field(saveData, "rotation");
            }
        }

        public JSONObject GetSerializedJson() {
            var out_data = new JSONObject();

            // Writes the first name, which the constructor passes to ItemBasePool.GetItem on load.
            out_data.AddField("item_name", Item.Names[0]);
            out_data.AddField("is_free", IsFree);
            out_data.AddField("parent_room_id", ParentRoomId);
            MyJsonHelper.AddVector3(out_data, Position, "position");
            MyJsonHelper.AddVector3(out_data, Rotation, "rotation");

            return out_data;
        }
    }
}
