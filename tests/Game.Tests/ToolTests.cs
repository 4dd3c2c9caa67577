using System.Linq;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DisplayManagement;
using CoreScripts.InputManagement.ConcreteInputControllers;
using GameLogicScripts.GameDataManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;
using Xunit;
using static Game.Tests.RoomBuilder;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The player's tools and body. Each test boots the game as the host does, with the rooms the
    /// location scenes hold (RoomBuilder), takes a tool in hands and uses it with the E key.
    /// </summary>
    public class ToolTests
    {
        #region Helpers

        /// <summary>
        /// Takes the job, as the PDA's offer does; the offers are drawn at random, so a job not
        /// on offer now is made from its template.
        /// </summary>
        private static RoomController GoToWork(string work)
        {
            var template = ModelsData.WorkLocationsTemplates[work];
            var jobs = Location.PlayerWorkController;
            (jobs.GetAvailableWorkLocations().FirstOrDefault(job => job.GetTemplate() == template)
             ?? new WorkLocationController(template, jobs)).GoToWorkLocation();
            return WaitForLevel();
        }

        /// <summary>
        /// Stands about a metre from the point on the side of the middle of the room, looks at it
        /// and tells whether the centre of the view meets the collider first.
        /// </summary>
        private static bool LookFromRoomAt(RoomController room, Collider target, Vector3 point)
        {
            var floor = room.Floors[0].GetComponent<Collider>().bounds;
            var flat = new Vector3(point.x, floor.center.y, point.z);
            var away = floor.center - flat;
            away = away.magnitude < 0.01f ? Vector3.forward : away.normalized;
            var places = from distance in new[] { 1.2f, 0.9f }
                from angle in new[] { 0f, 35f, -35f }
                select flat + Quaternion.Euler(0, angle, 0) * away * distance;
            foreach (var feet in places.Where(f => Mathf.Abs(f.x - floor.center.x) < floor.extents.x - 0.45f
                                                   && Mathf.Abs(f.z - floor.center.z) < floor.extents.z - 0.45f))
            {
                LookAt(feet, point);
                // Standing on a piece of garbage lifts the eye: the look is set again from where it is.
                var movement = Gameplay.Player.PlayerMovementController;
                var to = point - movement.CameraPivot.position;
                movement.RotationHorizontal = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg;
                movement.RotationVertical = Mathf.Atan2(to.y, new Vector2(to.x, to.z).magnitude) * Mathf.Rad2Deg;
                EngineHost.RunFrames(10);
                var ray = Gameplay.Player.PlayerCameraFxController.PlayerCamera.GetCamera().ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                if (Physics.Raycast(ray, out var hit, 5f, ~(1 << 2)) && hit.collider == target)
                {
                    // The tool in hands looks every 0.5 s; only then does it know it can act.
                    EngineHost.RunFrames(16);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Looks at the collider over points spread on it until one is in plain sight.</summary>
        private static void AimAt(RoomController room, Collider target)
        {
            var bounds = target.bounds;
            // Across its two long sides; through the middle of the thin one.
            int thin = bounds.size.x < bounds.size.y ? (bounds.size.x < bounds.size.z ? 0 : 2) : (bounds.size.y < bounds.size.z ? 1 : 2);
            float[] at = { 0.5f, 0.3f, 0.7f, 0.15f, 0.85f };
            var points = from u in at
                from v in at
                let f = thin == 0 ? new Vector3(0.5f, u, v) : thin == 1 ? new Vector3(u, 0.5f, v) : new Vector3(u, v, 0.5f)
                select bounds.min + Vector3.Scale(bounds.size, f);
            Assert.True(points.Any(point => LookFromRoomAt(room, target, point)), "no clear view of " + target.name);
        }

        private static void HoldUse(int frames)
        {
            EngineHost.SetKey(KeyCode.E, true);
            EngineHost.RunFrames(frames);
        }

        private static void ReleaseUse()
        {
            EngineHost.SetKey(KeyCode.E, false);
            EngineHost.RunFrames(5);
        }

        /// <summary>Holds use for the frames, then lets go.</summary>
        private static void Use(int frames)
        {
            HoldUse(frames);
            ReleaseUse();
        }

        /// <summary>
        /// Holds use on one piece of type T in plain sight: it is still there after holdFrames
        /// and gone after doneFrames more.
        /// </summary>
        private static void CleanOne<T>(RoomController room, int holdFrames, int doneFrames) where T : MonoBehaviour
        {
            var piece = Object.FindObjectsOfType<T>()
                .First(p => LookFromRoomAt(room, p.GetComponent<Collider>(), p.GetComponent<Collider>().bounds.center));
            HoldUse(holdFrames);
            Assert.True(piece != null);
            Use(doneFrames);
            Assert.True(piece == null);
        }

        private static T InHands<T>() where T : ToolBaseController => Object.FindObjectsOfType<T>().Single();

        private static string SavedHouse()
        {
            EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));
            return SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(Gameplay.HouseManager);
        }

        #endregion

        [Fact]
        public void Clean_MopAndVacuumCleanerRemoveDirtAndGarbageAndTheQuestTasksCountDown()
        {
            Boot();
            var room = GoToWork("car_service");
            var tasks = Location.PlayerQuestManager.GetQuestRoomController("garage").GetTasks();
            var dirtTask = tasks.Single(t => t.TaskId == "dirt");
            var garbageTask = tasks.Single(t => t.TaskId == "garbage");
            int dirtLeft = dirtTask.TaskAmount, garbageLeft = garbageTask.TaskAmount;
            int spots = room.GetDirtySpotsCountInThisRoom(), pieces = room.GetGarbageCountInThisRoom();

            // A spot takes 2 s with the mop (coefficient 1) and 1 s with the vacuum cleaner (2).
            TakeInHands("mop");
            CleanOne<DirtySpotInteractive>(room, 50, 25);
            TakeInHands("vacuum_cleaner");
            CleanOne<DirtySpotInteractive>(room, 20, 25);
            CleanOne<GarbageInteractive>(room, 5, 25);

            Assert.Equal(spots - 2, room.GetDirtySpotsCountInThisRoom());
            Assert.Equal(dirtLeft - 2, dirtTask.TaskAmount);
            Assert.Equal(pieces - 1, room.GetGarbageCountInThisRoom());
            Assert.Equal(garbageLeft - 1, garbageTask.TaskAmount);
        }

        [Fact]
        public void Putty_TakenFromTheBucketFillsABrickHoleAndCoversABareWall()
        {
            // The starter house's walls get holes by chance (dirt³ each); this game's have some.
            var room = Boot();
            Assert.NotEmpty(Object.FindObjectsOfType<BrickHoleInteractive>());
            Assert.Equal(50, PlaceFromHands<SurfacePlacingItemTemplateController>("putty_bucket", new Vector3(2, 0, 3), Around(new Vector3(2, 0, 3), 1.2f)));
            var bucket = Object.FindObjectsOfType<PuttyBucketInteractive>().Single().GetComponent<Collider>();
            TakeInHands("putty_knife");
            var knifePutty = InHands<PuttyKnifeToolController>().KnifePuttyMeshRenderer.gameObject;
            Assert.False(knifePutty.activeSelf);

            // The bucket gives putty in 2 s; a hole takes it all in 2 s.
            AimAt(room, bucket);
            Use(75);
            Assert.True(knifePutty.activeSelf);
            var hole = Object.FindObjectsOfType<BrickHoleInteractive>()
                .First(h => LookFromRoomAt(room, h.GetComponent<Collider>(), h.GetComponent<Collider>().bounds.center));
            Use(75);
            Assert.True(hole.InPuttyState);
            Assert.False(knifePutty.activeSelf);

            // A bare brick wall takes a load in 1 s and turns to putty.
            var wall = room.Walls.Select(w => w.InteractiveSurface).First(w => w.CurrentSurfaceState == SurfaceState.Brick);
            AimAt(room, bucket);
            Use(75);
            // Turned to a bare floor, swept clean, which takes no wall putty, the knife lets the wall go.
            foreach (var dirt in Object.FindObjectsOfType<DirtySpotInteractive>().Cast<MonoBehaviour>()
                         .Concat(Object.FindObjectsOfType<GarbageInteractive>()))
                Object.Destroy(dirt.gameObject);
            var floor = room.Floors[0].InteractiveSurface;
            floor.SetState(ItemBase.ItemBaseNull);
            var middle = floor.GetComponent<Collider>().bounds.center;
            var awayFromBucket = Vector3.Scale(middle - bucket.bounds.center, new Vector3(1, 0, 1)).normalized;
            AimAt(room, wall.GetComponent<Collider>());
            HoldUse(10);
            TurnAtOnce(middle, middle + awayFromBucket);
            Use(30);
            Assert.Equal(SurfaceState.Brick, wall.CurrentSurfaceState);
            Assert.True(knifePutty.activeSelf);
            AimAt(room, wall.GetComponent<Collider>());
            Use(45);
            Assert.Equal(SurfaceState.Putty, wall.CurrentSurfaceState);
            Assert.Equal("putty_wall", wall.AppliedItem.Names[0]);
        }

        [Fact]
        public void Paint_TheRollerTakesPaintFromTheBucketAndPaintsAWallInItsColourWhichIsSaved()
        {
            Boot();
            var room = GoToWork("old_flat");
            var task = Location.PlayerQuestManager.GetQuestRoomController("bedroom").GetTasks().Single(t => t.TaskId == "paint");
            int left = task.TaskAmount;
            // A wall puttied before, as the putty knife leaves it.
            var wall = room.Walls[3].InteractiveSurface;
            wall.SetState(ItemBasePool.Instance.GetItem("putty_wall"));
            Assert.Equal(0, PlaceFromHands<SurfacePlacingItemTemplateController>("paint_blue", new Vector3(1, 0, 2), Around(new Vector3(1, 0, 2), 1.2f)));
            var bucket = Object.FindObjectsOfType<PaintBucketInteractive>().Single();
            TakeInHands("paint_roller");
            var roller = InHands<PaintRollerToolController>().RollerMeshRenderer;

            // Paint in 1.5 s / 3: one of the bucket's three loads, and its level falls.
            AimAt(room, bucket.GetComponent<Collider>());
            Assert.Equal("Take paint", GameObject.Find("InteractHint").GetComponent<UILabel>().text);
            Use(30);
            Assert.Equal(bucket.MaxRetries - 1, bucket.CurrentRetries);
            Assert.Equal(Mathf.Lerp(0.46f, 0.028f, 1f / 3), bucket.TargetMeshRenderer.transform.localPosition.y, 3);
            Assert.Equal(new Vector3(1, 1.5f, 1.5f), roller.transform.localScale);

            // A 4 x 2.8 wall takes the longest stroke, 5 s / 3; the roller gives up a third of its load.
            var blue = ItemBasePool.Instance.GetItem("paint_blue").SurfaceProperties.Color;
            AimAt(room, wall.GetComponent<Collider>());
            Use(70);
            Assert.Equal("paint_blue", wall.AppliedItem.Names[0]);
            Assert.Equal(blue, wall.GetComponent<MeshRenderer>().material.color);
            Assert.Equal(left - 1, task.TaskAmount);
            Assert.InRange(roller.transform.localScale.y, 1.25f, 1.4f);
            Assert.Contains("\"current_item\":\"paint_blue\"", SavedHouse());

            // Looking away mid-stroke at what takes no paint, the roller lets the wall go, and the
            // wall gets its colour back.
            var white = room.Walls[2].InteractiveSurface;
            white.SetState(ItemBasePool.Instance.GetItem("paint_white"));
            AimAt(room, white.GetComponent<Collider>());
            HoldUse(20);
            Assert.NotEqual(Color.white, white.GetComponent<MeshRenderer>().material.color);
            AimAt(room, GameObject.Find(room.UniqueId + "_wall_2_top").GetComponent<Collider>());
            ReleaseUse();
            Assert.Equal(Color.white, white.GetComponent<MeshRenderer>().material.color);

            // Restored after a restart, the bucket keeps its colour, which the roller compares, and
            // the wall the room's template gave holes, with none made, is still holed.
            room = Boot(false);
            Assert.Equal(blue, Object.FindObjectsOfType<PaintBucketInteractive>().Single().Color);
            Assert.Equal(SurfaceState.WithHoles, room.Walls[0].InteractiveSurface.CurrentSurfaceState);
        }

        [Fact]
        public void WallpaperAndTiles_ArePaidFromTheBalanceOrFreeForTheQuestWhoseTaskCountsThem()
        {
            var room = Boot();
            var wall = room.Walls[3].InteractiveSurface;
            wall.SetState(ItemBasePool.Instance.GetItem("putty_wall"));
            TakeInHands("wallpaper_1");
            AimAt(room, wall.GetComponent<Collider>());
            Use(45);
            Assert.Equal("wallpaper_1", wall.AppliedItem.Names[0]);
            Assert.Equal(300 - 30, HardCurrency.Instance.GetMoneyAmount());
            // Turned to that papered wall, the roll lets the other wall go, unpapered and unpaid.
            var other = room.Walls[2].InteractiveSurface;
            other.SetState(ItemBasePool.Instance.GetItem("putty_wall"));
            AimAt(room, other.GetComponent<Collider>());
            HoldUse(10);
            AimAt(room, wall.GetComponent<Collider>());
            Use(45);
            Assert.Equal("putty_wall", other.AppliedItem.Names[0]);
            Assert.Equal(300 - 30, HardCurrency.Instance.GetMoneyAmount());

            // At work the tiles the quest needs are free; a floor takes them in 3.5 s.
            room = GoToWork("car_service");
            var task = Location.PlayerQuestManager.GetQuestRoomController("garage").GetTasks().Single(t => t.TaskId == "floor");
            int left = task.TaskAmount;
            var floor = room.Floors[0].InteractiveSurface;
            TakeInHands("tile_1");
            // Turned to a bare brick wall, which takes no tiles, the tool lets the floor go.
            AimAt(room, floor.GetComponent<Collider>());
            HoldUse(20);
            AimAt(room, room.Walls[0].GetComponent<Collider>());
            Use(90);
            Assert.Equal("putty_wall", floor.AppliedItem.Names[0]);
            AimAt(room, floor.GetComponent<Collider>());
            Use(120);
            Assert.Equal("tile_1", floor.AppliedItem.Names[0]);
            Assert.Equal(300 - 30, HardCurrency.Instance.GetMoneyAmount());
            Assert.Equal(left - 1, task.TaskAmount);
        }

        [Fact]
        public void SaleTerminal_ShowsThePriceOfThePlacedItemInSightAndSellsItFor80Percent()
        {
            var room = Boot();
            var sofa = Object.FindObjectsOfType<FurnitureItemPlacedController>().Single();
            TakeInHands("sale_terminal");
            var price = InHands<SaleTerminalToolController>().PriceTextMesh;
            AimAt(room, sofa.GetComponent<Collider>());
            Assert.Equal("240$", price.text);

            PressUse();
            Assert.True(sofa == null);
            Assert.Equal(300 + 240, HardCurrency.Instance.GetMoneyAmount());
            Assert.DoesNotContain("sofa_1", Gameplay.FurnitureItemsManager.GetSaveData());
            Assert.Equal("--", price.text);
        }

        /// <summary>
        /// A finger lands at one point, moves to another, stays there for some frames and lifts;
        /// whileHeld runs just before it lifts.
        /// </summary>
        private static void Touch(Vector2 from, Vector2 to, int holdFrames, System.Action whileHeld = null)
        {
            EngineHost.SetPointer(from);
            EngineHost.SetKey(KeyCode.Mouse0, true);
            EngineHost.RunFrame();
            EngineHost.SetPointer(to);
            EngineHost.RunFrames(holdFrames);
            whileHeld?.Invoke();
            EngineHost.SetKey(KeyCode.Mouse0, false);
            EngineHost.RunFrame();
        }

        [Fact]
        public void MoveLookJumpRun_WithTheKeyboardAndTheOnScreenJoystick()
        {
            Boot();
            // The room cleared of garbage and furniture, so nothing stands in the way.
            foreach (var thing in Object.FindObjectsOfType<GarbageInteractive>().Cast<MonoBehaviour>()
                         .Concat(Object.FindObjectsOfType<FurnitureItemPlacedController>()))
                Object.Destroy(thing.gameObject);
            var player = Gameplay.Player.transform;
            var movement = Gameplay.Player.PlayerMovementController;
            LookAt(new Vector3(1, 0, 3), new Vector3(4, 1.7f, 3));
            float Forward() => Vector3.Dot(player.position, Vector3.right);

            // W walks 3 m/s forward; with Shift the player runs twice as fast.
            float start = Forward();
            EngineHost.SetKey(KeyCode.W, true);
            EngineHost.RunFrames(6);
            float walked = Forward() - start;
            EngineHost.SetKey(KeyCode.LeftShift, true);
            EngineHost.RunFrames(6);
            float ran = Forward() - start - walked;
            EngineHost.SetKey(KeyCode.W, false);
            EngineHost.SetKey(KeyCode.LeftShift, false);
            EngineHost.RunFrames(2);
            Assert.InRange(walked, 0.5f, 0.7f);
            Assert.InRange(ran, 2 * walked - 0.15f, 2 * walked + 0.15f);
            // W and S held together cancel out.
            start = Forward();
            EngineHost.SetKey(KeyCode.W, true);
            EngineHost.SetKey(KeyCode.S, true);
            EngineHost.RunFrames(6);
            EngineHost.SetKey(KeyCode.W, false);
            EngineHost.SetKey(KeyCode.S, false);
            Assert.Equal(start, Forward(), 3);

            // Space jumps from the floor and the player lands again.
            float ground = player.position.y;
            EngineHost.SetKey(KeyCode.Space, true);
            EngineHost.RunFrames(4);
            EngineHost.SetKey(KeyCode.Space, false);
            Assert.True(player.position.y > ground + 0.2f);
            EngineHost.RunFrames(60);
            Assert.Equal(ground, player.position.y, 2);
            Assert.True(movement.IsGrounded());

            // The on-screen joystick: a finger on the left half walks, one on the right half looks.
            // P turns the keyboard off again, which would otherwise report no movement every frame.
            EngineHost.SetKey(KeyCode.P, true);
            EngineHost.RunFrame();
            EngineHost.SetKey(KeyCode.P, false);
            LookAt(new Vector3(1, 0, 3), new Vector3(4, 1.7f, 3));
            var left = new Vector2(Screen.width * 0.25f, Screen.height * 0.3f);
            var up = new Vector2(0, Screen.height * 0.1f);
            start = Forward();
            // The HUD's joystick stands where the finger landed, its thumb where the finger is.
            Touch(left, left + up, 6, () => Assert.Equal(up.y * DisplayManager.Instance.GetUiPixelSizeAdjustement(),
                Object.FindObjectOfType<UiJoystickController>().ThumbSpriteTransform.localPosition.y, 2));
            EngineHost.RunFrames(2);
            Assert.InRange(Forward() - start, 0.5f, 0.7f);

            var right = new Vector2(Screen.width * 0.75f, Screen.height * 0.5f);
            Touch(right, right + new Vector2(Screen.height * 0.1f, 0), 1);
            EngineHost.RunFrames(10);
            Assert.True(Mathf.DeltaAngle(90, player.eulerAngles.y) > 1);
        }
    }
}
