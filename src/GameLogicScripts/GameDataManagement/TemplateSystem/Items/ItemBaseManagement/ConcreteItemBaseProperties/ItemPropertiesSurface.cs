using System;
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties
{
    /// <summary>
    /// A wall, floor or ceiling finish: the surface state it gives, its material (a key of
    /// Paths.json "materials"), its colour ([r, g, b, a]) and the building parts it may cover.
    /// Read from an item's "surface" object; Initialized only when the item has one.
    /// </summary>
    public class ItemPropertiesSurface
    {
        public readonly bool Initialized;
        public readonly SurfaceState SurfaceType;
        public readonly string Material;
        public readonly Color Color;
        public readonly List<BuildingPart> BuildingParts = new List<BuildingPart>();

        public ItemPropertiesSurface(JSONObject data)
        {
            Initialized = data != null;
            data = data ?? new JSONObject();
            SurfaceType = Enum.Parse<SurfaceState>(data.GetStringField("surface_type", "Brick"));
            Material = data.GetStringField("material");
            Color = MyJsonHelper.GetColorField(data, "color");
            foreach (var part in MyJsonHelper.GetListStringField(data, "building_parts"))
            {
                BuildingParts.Add(Enum.Parse<BuildingPart>(part));
            }
        }
    }
}
