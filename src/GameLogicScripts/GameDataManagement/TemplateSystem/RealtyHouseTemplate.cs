using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GameDataManagement.TemplateSystem
{
    /// <summary>
    /// A house of HousesData.json: its shop look, price, sale terms, the comfort range its price
    /// follows, the game location it stands in and how its rooms start.
    /// </summary>
    public class RealtyHouseTemplate
    {
        /// <summary>
        /// Names[0] is the house's id, the key saves use.
        /// </summary>
        public readonly List<string> Names;
        public readonly string LocalizedName;
        public readonly string LocalizedDescription;
        /// <summary>
        /// A key of SpritesData.json.
        /// </summary>
        public readonly string IconName;
        public readonly bool PlayerIsOwnerByDefault;
        public readonly bool PlayerCanSellIt;
        public readonly int StartPrice;
        public readonly IntRange PriceRange;
        public readonly float MinComfortCoefficient;
        public readonly float MaxComfortCoefficient;
        /// <summary>
        /// A location of GameLocationsData.json.
        /// </summary>
        public readonly string GameLocationName;
        public readonly List<HouseRoomTemplate> RoomTemplates = new List<HouseRoomTemplate>();

        public RealtyHouseTemplate(string name, JSONObject houseJson)
        {
            Names = new List<string> { name };
            LocalizedName = houseJson.GetStringField("localized_name");
            LocalizedDescription = houseJson.GetStringField("localized_description");
            IconName = houseJson.GetStringField("icon_name");
            PlayerIsOwnerByDefault = houseJson.GetBoolField("player_is_owner_by_default");
            PlayerCanSellIt = houseJson.GetBoolField("player_can_sell_it");
            StartPrice = houseJson.GetIntField("start_price");
            PriceRange = MyJsonHelper.GetRange(houseJson, "price_range");
            MinComfortCoefficient = houseJson.GetFloatField("min_comfort_coefficient", -100f);
            MaxComfortCoefficient = houseJson.GetFloatField("max_comfort_coefficient", 100f);
            GameLocationName = houseJson.GetStringField("game_location");
            foreach (var room in MyJsonHelper.ConvertToDictStringObject(houseJson, "room_templates"))
            {
                RoomTemplates.Add(new HouseRoomTemplate(room.Key, room.Value));
            }
        }
    }
}
