using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GameDataManagement.TemplateSystem
{
    /// <summary>
    /// How a room of a location starts on a first visit: the finish of its surfaces
    /// ("surfaces": {surface id: item name}), its furniture ("furniture": {item name: count}) and
    /// the dirt and garbage spread in it. The room id is the UniqueId of the scene's room.
    /// </summary>
    public class HouseRoomTemplate
    {
        public readonly string RoomId;
        public readonly string LocalizedRoomName;
        public readonly Dictionary<string, HouseSurfaceTemplate> SurfaceTemplates = new Dictionary<string, HouseSurfaceTemplate>();
        public readonly Dictionary<string, int> Furniture;
        /// <summary>
        /// "live_room_garbage" or "car_service_garbage".
        /// </summary>
        public readonly string GarbageType;
        public readonly float RoomDirt;
        public readonly float RoomGarbage;
        public readonly bool CanCreateWallHoles;

        /// <summary>
        /// Surface items are looked up in the item pool, which must exist.
        /// </summary>
        public HouseRoomTemplate(string roomId, JSONObject roomJson)
        {
            roomJson = roomJson ?? new JSONObject();
            RoomId = roomId;
            LocalizedRoomName = roomJson.GetStringField("localized_room_name", "room_default_name");
            foreach (var surface in MyJsonHelper.GetDictStringString(roomJson, "surfaces"))
            {
                SurfaceTemplates[surface.Key] = new HouseSurfaceTemplate(ItemBasePool.Instance.GetItem(surface.Value));
            }
            Furniture = MyJsonHelper.GetDictStringInt(roomJson, "furniture");
            GarbageType = roomJson.GetStringField("garbage_type", "live_room_garbage");
            RoomDirt = roomJson.GetFloatField("room_dirt");
            RoomGarbage = roomJson.GetFloatField("room_garbage");
            CanCreateWallHoles = roomJson.GetBoolField("can_create_wall_holes");
        }
    }
}
