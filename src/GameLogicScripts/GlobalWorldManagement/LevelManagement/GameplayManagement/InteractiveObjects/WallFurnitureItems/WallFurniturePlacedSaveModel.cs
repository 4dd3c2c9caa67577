/*
 * Save record for one placed wall furniture item: which item, whether it was placed free, its room
 * id, and its world position and Euler rotation. The item is written by its first name and read
 * back through ItemBasePool, so a name must resolve in the pool to restore it. A null JSON object
 * leaves every field at its default, for filling in from live data.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems
{
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
    using GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
    using UnityEngine;

    public class WallFurniturePlacedSaveModel
    {
        private const string ITEM_FIELD = "item_name";
        private const string IS_FREE_FIELD = "is_free";
        public const string PARENT_ROOM_ID_FIELD = "parent_room_id";
        public const string POSITION_FIELD = "position";
        public const string ROTATION_FIELD = "rotation";

        public ItemBase Item;

        public bool IsFree;

        public string ParentRoomId;

        public Vector3 Position;

        public Vector3 Rotation;

        /// <summary>
        /// Passing null gives an empty record; all five fields are read only when data is given.
        /// </summary>
        public WallFurniturePlacedSaveModel(JSONObject saveData = null)
        {
            if (saveData != null)
            {
                Item = ItemBasePool.Instance.GetItem(saveData.GetStringField(ITEM_FIELD));
                IsFree = saveData.GetBoolField(IS_FREE_FIELD);
                ParentRoomId = saveData.GetStringField(PARENT_ROOM_ID_FIELD);
                Position = saveData.GetVector3Field(POSITION_FIELD);
                Rotation = saveData.GetVector3Field(ROTATION_FIELD);
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject data = new JSONObject();

            // Only the first name is saved, and loading looks the item up by that name.
            data.AddField(ITEM_FIELD, Item.Names[0]);
            data.AddField(IS_FREE_FIELD, IsFree);
            // May be empty; WallFurnitureItemsManager then restores the item with no room.
            data.AddField(PARENT_ROOM_ID_FIELD, ParentRoomId);

            data.AddVector3(Position, POSITION_FIELD);
            data.AddVector3(Rotation, ROTATION_FIELD);

            return data;
        }
    }
}
