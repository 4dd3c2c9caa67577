/*
 * Boots the starter house with the rooms that RoomBuilder builds, then drives the player: look at
 * a point, press use, take an item in hands and read the template's colour. The static _inHands
 * field ties the helpers together. TakeInHands records the item, Template finds that item's
 * template object, and AimAtFreeSpot walks candidate points from Grid or WallPoints until that
 * template shows white. PlaceFromHands chains these steps and reports the price paid. Feet and
 * FloorBounds assume the house has exactly one room. The two-room part of the move test therefore
 * aims through RoomBuilder's own helpers instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.SaveLoadManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects.SurfaceManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CommonInteractiveObjects.ConcreteInteractiveObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.RoomBuilder;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Jobs inside a house. Each test boots the game as the host does, with the rooms the location
    /// scenes hold (RoomBuilder), and drives the player with stand-in input: the look, the use key E,
    /// the item in hands and the HUD's messages.
    /// </summary>
    public class HouseTests
    {
        #region Aiming with an item in hands

        /// <summary>
        /// Name of the item whose template is in hands, read by Template to find it. It is set by
        /// TakeInHands, and set directly after a pick-up, because there the template comes into
        /// hands without TakeInHands being called.
        /// </summary>
        private static string _inHands;

        /// <summary>Takes the item in hands (RoomBuilder) and remembers it.</summary>
        private static void TakeInHands(string item)
        {
            // Recorded before the item is taken, so a Template lookup right after this call finds
            // the right prefab.
            _inHands = item;
            RoomBuilder.TakeInHands(item);
        }

        /// <summary>The template of the item in hands; it shows white where the item fits and red where not.</summary>
        private static T Template<T>() where T : ToolBaseController => Object.FindObjectsOfType<T>()
            .Single(t => t.name.StartsWith(ItemBasePool.Instance.GetItem(_inHands).PrefabsProperties.TemplatePrefab));

        /// <summary>Looks over the points in turn until the template in hands shows white.</summary>
        private static T AimAtFreeSpot<T>(IEnumerable<Vector3> points) where T : ToolBaseController
        {
            // Points are tried lazily in the given order, so the first free spot found wins and
            // later points are never looked at.
            foreach (var point in points)
            {
                // The player stands 1.2 from the point toward the room's middle and looks at the
                // point itself, so the aim ray ends on the target.
                LookAt(Feet(point), point);
                // Template is looked up again after each look, instead of once before the loop.
                if (TemplateColor(Template<T>()) == Color.white)
                    return Template<T>();
            }
            // Reached when the sequence runs out without a white template, including when it is
            // empty, for example a Grid whose margin exceeds half the room's width.
            throw new InvalidOperationException("no free spot for " + _inHands);
        }

        /// <summary>Where the player stands to look at a point: 1.2 from it, toward the room's middle.</summary>
        private static Vector3 Feet(Vector3 point)
        {
            // Single throws unless the house has exactly one room. The middle is the floor
            // collider's centre, not the TileSurfaceBaker bounds that FloorBounds uses.
            var middle = Gameplay.HouseManager.GetAllRooms().Single().Floors[0].GetComponent<BoxCollider>().bounds.center;
            // Only the horizontal offset counts; y is zeroed so the feet stay on the floor.
            var away = new Vector3(middle.x - point.x, 0, middle.z - point.z);
            // A point within 0.1 of the middle has no usable direction, so it falls back to
            // Vector3.right instead of normalizing a near-zero vector. Example: point (1, 1.6, 3)
            // with middle (2, 0, 3) gives away (1, 0, 0) and feet (2.2, 0, 3).
            return new Vector3(point.x, 0, point.z) + (away.magnitude < 0.1f ? Vector3.right : away.normalized) * 1.2f;
        }

        /// <summary>
        /// Recomputed on every access, so it follows whatever single room is current after a reboot
        /// or a level change.
        /// </summary>
        private static Bounds FloorBounds => Gameplay.HouseManager.GetAllRooms().Single().Floors[0].GetComponent<TileSurfaceBaker>().GetBounds();

        /// <summary>Points 0.5 apart at height y over the room, margin in from its walls.</summary>
        private static IEnumerable<Vector3> Grid(float y, float margin)
        {
            // Bounds are read once, when enumeration starts, because the method is an iterator.
            var bounds = FloorBounds;
            // The bounds are inclusive and step 0.5 from the min side. Example: x bounds 0..4 with
            // margin 0.6 give x = 0.6, 1.1, 1.6, 2.1, 2.6, 3.1; the next value, 3.6, is past 3.4.
            // Float accumulation can drop a point that lands exactly on the far edge.
            for (var x = bounds.min.x + margin; x <= bounds.max.x - margin; x += 0.5f)
                for (var z = bounds.min.z + margin; z <= bounds.max.z - margin; z += 0.5f)
                    yield return new Vector3(x, y, z);
        }

        /// <summary>Points on the room's east and west walls, 1.6 high.</summary>
        private static IEnumerable<Vector3> WallPoints() => Grid(1.6f, 0.5f)
            .Select(p => new Vector3(p.x < FloorBounds.center.x ? FloorBounds.min.x : FloorBounds.max.x, p.y, p.z)).Distinct();

        /// <summary>Takes the item in hands, aims at a free spot and uses it; returns what it cost.</summary>
        private static int PlaceFromHands<T>(string item, IEnumerable<Vector3> points) where T : ToolBaseController
        {
            // The balance is read before taking the item, so any charge taken when the item comes
            // into hands also counts toward the returned cost.
            int money = HardCurrency.Instance.GetMoneyAmount();
            TakeInHands(item);
            AimAtFreeSpot<T>(points);
            PressUse();
            // Zero when the item is free, as for the item a work quest needs.
            return money - HardCurrency.Instance.GetMoneyAmount();
        }

        #endregion

        /// <summary>
        /// Checks what the starter template generates, then saves, boots again and compares the
        /// save strings number by number.
        /// </summary>
        [Fact]
        public void RoomGeneration_TakesTheTemplateAndAReloadRestoresTheSameRoom()
        {
            var room = Boot();

            // Surfaces, furniture, dirt, garbage and holes come from the starter house's template.
            Assert.Equal(SurfaceState.WithHoles, room.Walls[0].InteractiveSurface.CurrentSurfaceState);
            // The floor's applied laminate comes from the house template, not from anything placed
            // in this test.
            Assert.Equal("laminate_1", room.Floors[0].InteractiveSurface.AppliedItem.Names[0]);
            var sofa = Assert.Single(Object.FindObjectsOfType<FurnitureItemPlacedController>());
            Assert.Equal("sofa_1", sofa.MainItem.Names[0]);
            Assert.Same(room, sofa.ParentRoomController);
            // The sofa's position must lie inside the room, which is why the x and z ranges are
            // fixed.
            Assert.InRange(sofa.transform.position.x, 0f, 4f);
            Assert.InRange(sofa.transform.position.z, 1f, 5f);
            // Any count from 1 to 100 passes, so the test does not depend on how many spots the
            // template spawns.
            Assert.InRange(room.GetDirtySpotsCountInThisRoom(), 1, 100);
            Assert.InRange(room.GetGarbageCountInThisRoom(), 1, 100);
            // Every dirty spot must have a mesh with triangles, not just a mesh.
            foreach (var dirt in Object.FindObjectsOfType<DirtySpotInteractive>())
                Assert.NotEmpty(dirt.GetComponent<MeshFilter>().sharedMesh.triangles);
            // The hole objects are counted only after a frame has run.
            EngineHost.RunFrame();
            Assert.Equal(room.GetWallHolesCounInThisRoom(), Object.FindObjectsOfType<BrickHoleInteractive>().Length);

            // The same event and message name that Save and Exit sends in PdaTests, so this is the
            // game's own save path.
            EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));
            // Save strings are captured per manager, to compare with what the managers report
            // after the reload.
            var saved = SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(Gameplay.HouseManager);
            var furniture = SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(Gameplay.FurnitureItemsManager);

            // Boot(false) boots again. The rebuilt managers' save data must then equal what was
            // saved before.
            room = Boot(false);
            AssertSameSave(furniture, Gameplay.FurnitureItemsManager.GetSaveData());
            // A surface with no item is bare brick, and reloads as such.
            AssertSameSave(saved.Replace("ItemBaseNull", "brick_wall"), Gameplay.HouseManager.GetSaveData());
            Assert.Equal(room.GetWallHolesCounInThisRoom(), Object.FindObjectsOfType<BrickHoleInteractive>().Length);
        }

        /// <summary>The same save, its numbers equal to 0.001 (angles modulo 360).</summary>
        private static void AssertSameSave(string expected, string actual)
        {
            // Matches an optional minus sign, digits, an optional fraction and an optional
            // exponent such as 1.5E-05.
            var number = new Regex(@"-?\d+(\.\d+)?(E-?\d+)?");
            // With every number masked as #, the two strings must match in everything else. That
            // also makes the number lists line up, so the loop can pair a[i] with b[i].
            Assert.Equal(number.Replace(expected, "#"), number.Replace(actual, "#"));
            // The invariant culture makes "0.5" parse as one half whatever the machine's locale
            // is.
            var a = number.Matches(expected).Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToList();
            var b = number.Matches(actual).Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToList();
            for (int i = 0; i < a.Count; i++)
            {
                // Wrapping by 360 makes turns that differ by a full circle count as equal.
                // Example: 359.9995 against 0.0003 gives 359.9992, then min(359.9992, 0.0008) =
                // 0.0008, which passes.
                var difference = Math.Abs(a[i] - b[i]) % 360;
                Assert.True(Math.Min(difference, 360 - difference) < 0.001, $"{a[i]} != {b[i]}");
            }
        }

        /// <summary>
        /// Prices checked here: armchair 150, painting 60, ceiling lamp 80 and vase 40, with the
        /// quest item free.
        /// </summary>
        [Fact]
        public void PlaceFromHands_FollowsTheAimFitsOrTurnsRedRotatesAndIsPaidForOrFreeForTheQuest()
        {
            var room = Boot();
            // Enough money for every purchase below.
            HardCurrency.Instance.WriteMoney(5000, 0);

            // A floor item follows the aim on a 0.05 grid, turns by button and by swipe, and is paid for.
            TakeInHands("armchair_1");
            // The 0.6 margin keeps the armchair away from the walls, so some spot can be free.
            var armchair = AimAtFreeSpot<FurnitureItemTemplateController>(Grid(0, 0.6f));
            var aimed = armchair.transform.position;
            // On a 0.05 grid, x times 20 is a whole number. Example: x = 1.35 gives 27.0, so the
            // distance to the nearest integer is 0.
            Assert.Equal(0f, (float)Math.Abs(aimed.x * 20 - Math.Round(aimed.x * 20)), 3);
            // One button turn plus a 30-degree drag must together bring the yaw to 120.
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiButtonClicked, new UiEventBase(UiEventType.UiButtonClicked, "RotateToRightButtonClicked"));
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiTouchWidgetDrag, new UiEventBase(UiEventType.UiTouchWidgetDrag, "RotateItemTemplateByAngle", 30f));
            // The two rotation events take effect only after frames run.
            EngineHost.RunFrames(2);
            Assert.Equal(120f, armchair.transform.eulerAngles.y, 2);
            PressUse();
            var placed = Object.FindObjectsOfType<FurnitureItemPlacedController>().Single(f => f.MainItem.Names[0] == "armchair_1");
            // Exact equality: the placed item keeps the very position the template showed.
            Assert.Equal(aimed, placed.transform.position);
            Assert.Equal(120f, placed.transform.eulerAngles.y, 2);
            Assert.Same(room, placed.ParentRoomController);
            // Paid only on use, 150 for the armchair.
            Assert.Equal(5000 - 150, HardCurrency.Instance.GetMoneyAmount());
            // On the item just placed the template no longer fits.
            EngineHost.RunFrames(5);
            Assert.Equal(Color.red, TemplateColor(armchair));

            // Wall, ceiling and surface items.
            Assert.Equal(60, PlaceFromHands<WallFurnitureItemTemplateController>("painting_1", WallPoints()));
            Assert.Same(room, Assert.Single(Object.FindObjectsOfType<WallFurnitureItemPlacedController>()).ParentRoomController);
            Assert.Equal(80, PlaceFromHands<CeilingItemTemplateController>("ceiling_lamp_1", Grid(Height, 0.4f)));
            Assert.Same(room, Assert.Single(Object.FindObjectsOfType<CeilingItemPlacedController>()).ParentRoomController);
            // Turned at once from a free spot to one beside the lamp, the template is never white there.
            var lamp = Object.FindObjectOfType<CeilingItemPlacedController>().transform.position;
            // The direction from the lamp toward the floor's centre, flattened to the horizontal.
            var inward = FloorBounds.center - lamp;
            // A spot 0.3 inward from the lamp, close enough that a second lamp there would overlap
            // the first.
            var beside = lamp + new Vector3(inward.x, 0, inward.z).normalized * 0.3f;
            TakeInHands("ceiling_lamp_1");
            // Starting more than 1 away from that spot makes the template white before the sudden
            // turn.
            var lampTemplate = AimAtFreeSpot<CeilingItemTemplateController>(Grid(Height, 0.4f).Where(p => Vector3.Distance(p, beside) > 1));
            TurnAtOnce(Feet(beside), beside);
            // Over six frames, any frame where the template has reached within 0.1 of the spot
            // must show red. A single white frame there would fail the test.
            for (int frame = 0; frame < 6; frame++)
            {
                EngineHost.RunFrame();
                if (Vector3.Distance(lampTemplate.transform.position, beside) < 0.1f)
                    Assert.Equal(Color.red, TemplateColor(lampTemplate));
            }
            Assert.Equal(Color.red, TemplateColor(lampTemplate));
            Assert.Equal(40, PlaceFromHands<SurfacePlacingItemTemplateController>("vase_1", Grid(0, 0.3f)));
            // Taken again after a look over the floor, the template finds the room anew.
            AimAtFreeSpot<SurfacePlacingItemTemplateController>(Grid(0, 0.3f));
            // Empties the hands, so the next TakeInHands is a fresh take of the vase.
            TakeInHands(null);
            Assert.Equal(40, PlaceFromHands<SurfacePlacingItemTemplateController>("vase_1", Grid(0, 0.3f)));
            // Both vases are placed in the one room.
            Assert.All(Object.FindObjectsOfType<SurfacePlacingItemPlacedController>(), vase => Assert.Same(room, vase.ParentRoomController));

            // The managers save them.
            EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));
            var saver = SaveLoadManager.Instance.SceneComponentSaver;
            // Each item kind is saved by its own manager, so each name is looked up in that
            // manager's save string.
            Assert.Contains("armchair_1", saver.GetGameLocationComponent(Gameplay.FurnitureItemsManager));
            Assert.Contains("painting_1", saver.GetGameLocationComponent(Gameplay.WallFurnitureItemsManager));
            Assert.Contains("ceiling_lamp_1", saver.GetGameLocationComponent(Gameplay.CeilingItemsManager));
            Assert.Contains("vase_1", saver.GetGameLocationComponent(Gameplay.SurfacePlacingItemsManager));

            // At work, the item the quest needs is free, and its place-item task counts it.
            Location.PlayerWorkController.GetAvailableWorkLocations().First().GoToWorkLocation();
            room = WaitForLevel();
            // The quest room is found by the room's UniqueId. Single requires exactly one
            // place-item task.
            var task = Location.PlayerQuestManager.GetQuestRoomController(room.UniqueId).GetTasks()
                .Single(t => t.TaskType == WorkQuestTaskType.PlaceItem);
            var needed = task.RequiredItem;
            Assert.False(task.IsCompleted);
            // The required item is placed by wall or by floor aiming, according to its controller
            // type. The larger 1.1 margin keeps floor aims well inside the room. A cost of 0 shows
            // it was free.
            Assert.Equal(0, needed.BaseProperties.ItemControllerType == "wall_furniture_item_controller"
                ? PlaceFromHands<WallFurnitureItemTemplateController>(needed.Names[0], WallPoints())
                : PlaceFromHands<FurnitureItemTemplateController>(needed.Names[0], Grid(0, 1.1f)));
            // Placing the required item completes the task.
            Assert.True(task.IsCompleted);
        }

        /// <summary>
        /// The starter room has exactly one single_door placer and one small_window placer, as
        /// Single requires.
        /// </summary>
        [Fact]
        public void FitDoorOrWindow_IntoAFreeInteriorPlacerOfItsType()
        {
            var room = Boot();
            HardCurrency.Instance.WriteMoney(5000, 0);
            var placers = room.GetComponentsInChildren<InteriorPlacer>();
            var door = placers.Single(p => p.PlacerType == "single_door");
            var window = placers.Single(p => p.PlacerType == "small_window");

            // Only the free placer of the item's type opens; the template snaps onto it.
            TakeInHands("single_door_7");
            // With a door in hands, only the placer of the matching type has its collider on, so
            // only it can be aimed at.
            Assert.True(door.GetComponent<Collider>().enabled);
            Assert.False(window.GetComponent<Collider>().enabled);
            // Aiming at the window placer with a door in hands leaves the template red.
            LookAt(new Vector3(2, 0, 4), window.transform.position + Vector3.up * 1.5f);
            var template = Template<InteriorPlacerItemTemplateController>();
            Assert.Equal(Color.red, TemplateColor(template));
            // Using while red places nothing, and the window placer stays free.
            PressUse();
            Assert.True(window.IsFree());
            LookAt(new Vector3(1, 0, 2.5f), door.transform.position + Vector3.up);
            Assert.Equal(Color.white, TemplateColor(template));
            // The template snaps exactly onto the placer's position.
            Assert.Equal(door.transform.position, template.transform.position);
            PressUse();

            Assert.Equal("single_door_7", door.GetPlacedItem().Names[0]);
            Assert.Equal(5000 - 120, HardCurrency.Instance.GetMoneyAmount());
            // Once filled, the placer's collider stays off, so it can no longer be aimed at.
            Assert.False(door.GetComponent<Collider>().enabled);
            Assert.NotNull(door.GetComponentInChildren<RotatingDoor>());
            Assert.Contains("single_door_7", Gameplay.InteriorPlacerItemsManager.GetSaveData());

            // A window in hands opens the window placer, while the filled door placer stays
            // closed.
            TakeInHands("single_window_1");
            Assert.True(window.GetComponent<Collider>().enabled);
            Assert.False(door.GetComponent<Collider>().enabled);
        }

        /// <summary>
        /// Covers pick-up, put-down and saving of moved items, and moving a wall item between two
        /// rooms.
        /// </summary>
        [Fact]
        public void MovePlacedItem_HoldingUseWithBareHandsPicksItUpAndTheNextUsePutsItDown()
        {
            Boot();
            var sofa = Object.FindObjectsOfType<FurnitureItemPlacedController>().Single();
            var start = sofa.transform.position;
            // A point 0.4 up in the sofa's local frame, so the look hits the sofa's body.
            var middle = sofa.transform.TransformPoint(new Vector3(0, 0.4f, 0));

            LookAt(Feet(middle), middle);
            // PressUse(45), used here and not the plain PressUse, is the press that picks the sofa
            // up, as the checks that follow show.
            PressUse(45);
            // The pick-up put the sofa's template in hands without TakeInHands, so Template needs
            // the name set here.
            _inHands = "sofa_1";
            // While carried, the sofa is on layer 2 with InteractiveType 1. After it is put down
            // these become 0 and 2.
            Assert.Equal(2, sofa.gameObject.layer);
            Assert.Equal(1, sofa.InteractiveType);

            // Candidates within 1 of the sofa's old spot are skipped, so the sofa really moves.
            var template = AimAtFreeSpot<FurnitureItemTemplateController>(Grid(0, 0.5f)
                .Where(p => Vector3.Distance(p, new Vector3(start.x, 0, start.z)) > 1));
            var target = template.transform.position;
            PressUse();

            Assert.Equal(target, sofa.transform.position);
            Assert.Equal(0, sofa.gameObject.layer);
            Assert.Equal(2, sofa.InteractiveType);
            // The save holds one furniture model, the sofa, because Single requires exactly one.
            var saved = new JSONObject(Gameplay.FurnitureItemsManager.GetSaveData())["furniture_item_save_models"].list.Single();
            // The saved coordinates must equal the new position exactly.
            Assert.Equal(new[] { target.x, target.y, target.z }, saved["position"].list.Select(n => n.n));

            // A wall item turned by 270 degrees is picked up with the same turn.
            HardCurrency.Instance.WriteMoney(5000, 0);
            TakeInHands("painting_1");
            AimAtFreeSpot<WallFurnitureItemTemplateController>(WallPoints());
            for (int i = 0; i < 3; i++)
                UiEventsBroadcaster.Instance.Publish(UiEventType.UiButtonClicked, new UiEventBase(UiEventType.UiButtonClicked, "RotateToRightButtonClicked"));
            EngineHost.RunFrames(5);
            PressUse();
            var painting = Object.FindObjectsOfType<WallFurnitureItemPlacedController>().Single().transform;
            TakeInHands(null);
            LookAt(Feet(painting.position), painting.position);
            PressUse(45);
            _inHands = "painting_1";
            EngineHost.RunFrames(5);
            // A dot product of 1 between the two up vectors means the picked-up template keeps the
            // placed painting's turn.
            Assert.Equal(1f, Vector3.Dot(painting.up, Template<WallFurnitureItemTemplateController>().transform.up), 3);

            // Moved onto a wall of another room, the item belongs to that room.
            GameBoot.NewSaveFolder();
            GameBoot.Start(0);
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                // living_room and study are built side by side, with their inner walls at x = 4
                // and x = 5, as the Along calls below use.
                BuildRoom("living_room", new Vector3(0, 0, 1));
                BuildRoom("study", new Vector3(5, 0, 1));
            };
            WaitForLevel();
            HardCurrency.Instance.WriteMoney(5000, 0);
            TakeInHands("painting_1");
            // Seven points 1.6 high along a wall at the given x, with z running 1.5 to 4.5 in 0.5
            // steps.
            IEnumerable<Vector3> Along(float x) => Enumerable.Range(0, 7).Select(i => new Vector3(x, 1.6f, 1.5f + i * 0.5f));
            // Qualified with RoomBuilder, because this class's own AimAtFreeSpot would go through
            // Feet. Feet needs a single room and throws with two. This overload takes explicit
            // feet instead.
            RoomBuilder.AimAtFreeSpot<WallFurnitureItemTemplateController>(new Vector3(2.8f, 0, 3), Along(4));
            PressUse();
            var moved = Object.FindObjectsOfType<WallFurnitureItemPlacedController>().Single();
            Assert.Equal("living_room", moved.ParentRoomController.UniqueId);
            TakeInHands(null);
            LookAt(new Vector3(2.8f, 0, 3), moved.transform.position);
            // Picks the painting back up with the same press used for the sofa.
            PressUse(45);
            RoomBuilder.AimAtFreeSpot<WallFurnitureItemTemplateController>(new Vector3(6.2f, 0, 3), Along(5));
            PressUse();
            // Put down on the study's wall, the same object now reports the study as its room, and
            // the save records it.
            Assert.Equal("study", moved.ParentRoomController.UniqueId);
            Assert.Contains("study", Gameplay.WallFurnitureItemsManager.GetSaveData());
        }

        /// <summary>
        /// The door and window are fitted straight into their placers, and the lamp is placed
        /// through the hands. The hands are then emptied, so use interacts instead of placing.
        /// </summary>
        [Fact]
        public void DoorsWindowsAndLights_AShortTapOnUseOpensClosesAndSwitches()
        {
            var room = Boot();
            HardCurrency.Instance.WriteMoney(5000, 0);
            var placers = room.GetComponentsInChildren<InteriorPlacer>();
            placers.Single(p => p.PlacerType == "single_door").PlaceItemHere(ItemBasePool.Instance.GetItem("single_door_7"), false, true);
            placers.Single(p => p.PlacerType == "small_window").PlaceItemHere(ItemBasePool.Instance.GetItem("single_window_1"), false, true);
            PlaceFromHands<CeilingItemTemplateController>("ceiling_lamp_1", Grid(Height, 0.4f));
            TakeInHands(null);

            var door = Object.FindObjectOfType<RotatingDoor>().transform;
            // A point 0.45 along the door's local x and 1 up, so the look hits the door leaf.
            LookAt(new Vector3(1, 0, 2), door.TransformPoint(new Vector3(0.45f, 1, 0)));
            PressUse();
            EngineHost.RunFrames(20);
            // Absolute DeltaAngle accepts either swing direction, +90 or -90.
            Assert.Equal(90f, Mathf.Abs(Mathf.DeltaAngle(0, door.localEulerAngles.y)), 1);
            // The door has turned, so the same local point now lies on the open leaf, and the look
            // is recomputed.
            LookAt(new Vector3(1, 0, 2), door.TransformPoint(new Vector3(0.45f, 1, 0)));
            PressUse();
            EngineHost.RunFrames(20);
            Assert.Equal(0f, Mathf.DeltaAngle(0, door.localEulerAngles.y), 1);

            var window = Object.FindObjectOfType<VerticalOpenWindow>();
            var sash = window.OpeningParts[0];
            LookAt(new Vector3(2, 0, 4), window.transform.position);
            PressUse();
            EngineHost.RunFrames(30);
            // The first opening part rises to a local y of 0.4.
            Assert.Equal(0.4f, sash.localPosition.y, 3);

            var lamp = Object.FindObjectOfType<LightSource>();
            var light = lamp.GetComponentInChildren<Light>();
            var wasOn = light.enabled;
            var under = new Vector3(lamp.transform.position.x, 0, lamp.transform.position.z);
            // TakeWhile is checked before each feet position is used, so the loop stops right
            // after the first press that switches the light.
            foreach (var feet in Around(under, 0.5f).TakeWhile(_ => light.enabled == wasOn))
            {
                // Aims 0.15 below the lamp's origin.
                LookAt(feet, lamp.transform.position + Vector3.down * 0.15f);
                PressUse();
            }
            Assert.NotEqual(wasOn, light.enabled);
            // The player is still aimed at the lamp, so another press switches it back.
            PressUse();
            Assert.Equal(wasOn, light.enabled);
        }

        /// <summary>
        /// Checks the formula the sale price follows: dirt, surface items and furniture add to
        /// comfort, and comfort sets the price.
        /// </summary>
        [Fact]
        public void HouseValue_ComfortFromItemsSurfacesAndDirtSetsTheSalePrice()
        {
            var room = Boot();
            var info = Location.PlayerRealtyController.GetCurrentPlayerHouse().RealtyHouseInfoData;
            // price range 1000..3000 over comfort -100..100
            int Price(float comfort) => Mathf.CeilToInt(Mathf.Lerp(1000, 3000, (100 + comfort) / 200));

            // As generated: all the dirt (worth -100), the surfaces' average and the sofa (2).
            Assert.Equal(-100 + room.GetSurfaceItemsComfort() + 2, info.TotalComfort, 3);
            // The starter furniture's price, kept apart from the house price.
            Assert.Equal(300, info.ItemsPrice);
            Assert.Equal(Price(info.TotalComfort), info.HousePrice);
            // The total cost is the house price plus the items' price.
            Assert.Equal(info.HousePrice + info.ItemsPrice, info.CurrentCost);

            // Cleaned up, as the mop and the vacuum cleaner do, and with an armchair more.
            foreach (IBaseWorldInteractiveObject dirt in Object.FindObjectsOfType<DirtySpotInteractive>().Cast<IBaseWorldInteractiveObject>()
                         .Concat(Object.FindObjectsOfType<GarbageInteractive>()))
            {
                // Each dirt spot and piece of garbage is cleaned through the common interface. The
                // cast lets both kinds go through one loop.
                dirt.StartInteract(1f, InteractionTypes.Dirty);
                dirt.Interact(5f);
                dirt.FinishInteract();
            }
            // A frame runs first, so the cleaned objects are gone before counting.
            EngineHost.RunFrame();
            Assert.Equal(0, room.GetDirtySpotsCountInThisRoom() + room.GetGarbageCountInThisRoom());
            HardCurrency.Instance.WriteMoney(5000, 0);
            PlaceFromHands<FurnitureItemTemplateController>("armchair_1", Grid(0, 0.6f));
            // The house data is refreshed, or info would still hold the values from before
            // cleaning.
            Location.PlayerRealtyController.UpdateHouseDataFromLevel();

            // The -100 dirt term is gone. Furniture comfort rises from 2 to 3 with the armchair.
            Assert.Equal(room.GetSurfaceItemsComfort() + 3, info.TotalComfort, 3);
            // 300 for the starter furniture plus 150 for the armchair.
            Assert.Equal(450, info.ItemsPrice);
            Assert.Equal(Price(info.TotalComfort), info.HousePrice);
            Assert.Equal(info.HousePrice + info.ItemsPrice, info.CurrentCost);

            // A second chandelier or wall cabinet adds comfort too, if less than the first did.
            float Comfort()
            {
                // Refreshes first, so every reading reflects the latest placement.
                Location.PlayerRealtyController.UpdateHouseDataFromLevel();
                return info.TotalComfort;
            }
            float[] AddedByTwo<T>(string item, IEnumerable<Vector3> points) where T : ToolBaseController
            {
                // Returns the comfort gained from the first copy and from the second, in that
                // order.
                var before = Comfort();
                PlaceFromHands<T>(item, points);
                var one = Comfort();
                PlaceFromHands<T>(item, points);
                return new[] { one - before, Comfort() - one };
            }
            foreach (var added in new[] { AddedByTwo<CeilingItemTemplateController>("chandelier_1", Grid(Height, 0.4f)),
                         AddedByTwo<WallFurnitureItemTemplateController>("wall_cabinet_1", WallPoints()) })
            {
                // The second copy must add at least 0.5, and strictly less than the first added.
                Assert.InRange(added[1], 0.5f, added[0] - 0.001f);
            }
        }
    }
}
