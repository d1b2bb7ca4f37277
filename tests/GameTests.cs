/*
 * Exercises scene 0 end to end: each Fact hands Play command strings such as button, point, click,
 * key, mouse and wait, then checks the room grid, money, calendar, demand, history and drawn
 * output. Pick and Place wrap the build menu path most Facts share, and Place takes the last room
 * in the grid's list as the one just built. Fields are reached with Field and SetField by their
 * string names, so renaming such a field breaks these Facts only when they run. Expected sums stay
 * spelled out in the asserts, such as 200 - 15 - 1 for cost plus floor fee.
 */
using System;
using System.Linq;
using System.Reflection;
using PELDETEC;
using PELDETEC.History;
using PELDETEC.Saving;
using PELDETEC.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    using Game = PELDETEC.Game;
    using Object = UnityEngine.Object;

    /// <summary>Scene 0, the game: cell (x, y, z) of the grid shows at world (x - 8, y, z - 8).</summary>
    public class GameTests : SceneTest
    {
        public GameTests() : base(0) { }

        /// <summary>
        /// MAIN is read on every access, so after a scene load this yields whatever grid MAIN then
        /// holds.
        /// </summary>
        static RoomGrid Grid { get { return RoomGrid.MAIN; } }
        /// <summary>
        /// Index 0 of the category's m_Templates is the template the build menu's Template
        /// Button(Clone) is expected to carry, as the first Fact checks.
        /// </summary>
        static RoomTemplate Template(string title) { return Find<CategorySelector>("Build " + title).m_Templates[0]; }
        static string Text(string name) { return Find<TextMeshProUGUI>(name).text; }
        /// <summary>
        /// The boxed value is unboxed with a float cast, so the field must hold a float; any other
        /// type throws InvalidCastException.
        /// </summary>
        static float Quality(Room room) { return (float)Field(room, "m_Quality"); }

        /// <summary>Picks the template from the build menu and holds it over world x, z.</summary>
        static void Pick(string title, float x, float z)
        {
            // The build button is pressed only when the selection bar is not already showing that
            // category, so a second Pick of the same title in one Fact skips it.
            if (!Find<SelectionBar>("SelectionBar").IsCaller(GameObject.Find("Build " + title))) Play("button Build " + title, "wait 15");
            // The template button is pressed and the pointer held above the cell; the 30 frames
            // let the preview follow it before any click.
            Play("button Template Button(Clone)", $"point {x} 4 {z}", "wait 30");
        }

        static Room Place(string title, float x, float z)
        {
            Pick(title, x, z);
            // Left click confirms, and 150 frames are allowed for placement and a grid pass before
            // the newest room is read.
            Play("click 0", "wait 150");
            // If the placement was refused this returns an older room, such as the base, not null.
            return Grid.GetRooms().Last();
        }

        [Fact]
        public void BuildMenuOpensTheCategoryAndPicksItsTemplate()
        {
            Play("button Build Apartment", "wait 15");
            // The template button is expected to carry the same object that Template returns.
            Assert.Equal(Template("Apartment"), Find<RoomTemplateSelector>("Template Button(Clone)").m_Template);

            Play("button Template Button(Clone)");
            // Pressing the template enters Build mode and creates the preview object named RI:
            // Apartment.
            Assert.Equal(Game.GameMode.Build, Game.MAIN.m_GameMode);
            Assert.NotNull(GameObject.Find("RI: Apartment"));
        }

        [Fact]
        public void PlacingPreviewsRotatesCancelsAndChargesCostPlusFloorFee()
        {
            Pick("Generator", 0.5f, 0.5f);
            // While a template is held exactly one mesh is drawn with the grid's placement
            // material, and its vertex heights are only 1 and 4.
            var preview = Assert.Single(Graphics.drawn, d => d.material == Grid.m_PlacementMaterial);
            Assert.Equal(new[] { 1f, 4f }, preview.mesh.vertices.Select(v => v.y).Distinct());
            // Key A gives a quarter turn, then right click cancels: the preview is gone, the mode
            // is Normal again and the starting 200 is untouched.
            Play("key A");
            Play("click 1", "wait 2");
            Assert.Null(GameObject.Find("RI: Generator"));
            Assert.Equal(Game.GameMode.Normal, Game.MAIN.m_GameMode);
            Assert.Equal(200, MoneySystem.MAIN.m_Money);

            Room room = Place("Generator", 0.5f, 0.5f);
            // Cost 15 plus a floor fee of 1: fees add up the floor numbers of the cells a room
            // fills (floors 1 and 2 give 3 in the cast Fact), and the Generator fills only floor
            // 1, since the next one stacks at floor 2.
            Assert.Equal(200 - 15 - 1, MoneySystem.MAIN.m_Money);
            // World x 0.5, z 0.5 falls in cell 8, 8, and the room rests on floor 1 above the base.
            Assert.Equal(room, Grid.m_RoomArray[8, 1, 8]);
            // The quarter turn from before the cancel carries over to the next Place: the room has
            // a 90-degree yaw and its transform sits at (0, 1, 1).
            Assert.Equal(new Vector3(0, 1, 1), room.transform.position);
            Assert.True(Quaternion.Angle(room.transform.rotation, Quaternion.Euler(0, 90, 0)) < 0.01f);

            // With m_Swing off, the second Generator is expected exactly two cells to the right,
            // in cell (10, 1, 8).
            RoomPlacement.MAIN.m_Swing = false;
            Assert.Equal(Place("Generator", 2.5f, 0.5f), Grid.m_RoomArray[10, 1, 8]);
        }

        [Fact]
        public void DemolishModeRemovesARoomButNotTheBaseOrACarryingOne()
        {
            // The base template's matter is set to give no support, and the Fact still expects the
            // base to survive demolish clicks.
            var soft = ScriptableObject.CreateInstance<RoomMatter>();
            soft.m_GivesSupport = false;
            Grid.BasicRoom().m_Template.m_Matter = soft;
            Room lower = Place("Generator", 0.5f, 0.5f);
            // A second Generator at the same spot stacks on the first, on floor 2.
            Room upper = Place("Generator", 0.5f, 0.5f);
            Assert.Equal(upper, Grid.m_RoomArray[8, 2, 8]);
            // Pixel (8, 8) of the global ground texture stands for column x 8, z 8 and is white
            // while a room stands there.
            var ground = (Texture2D)Shader.GetGlobalTexture("_OA_GroundTexture");
            Assert.Equal(Color.white, ground.GetPixel(8, 8));

            // Both clicks hit rooms that must stay, the lower Generator, which carries the upper
            // one, and the base at (3.5, 3.5), so all three rooms remain.
            Play("button Demolish", "point 0.5 1.5 0.05", "click 0", "point 3.5 1 3.5", "click 0");
            Assert.Equal(Game.GameMode.Demolish, Game.MAIN.m_GameMode);
            Assert.Equal(3, Grid.GetRooms().Count);

            // Removal works top down: the upper Generator first, then the lower one, which carries
            // nothing any more; only the base is left and the pixel turns clear.
            Play("point 0.5 3 0.5", "click 0", "point 0.5 2 0.5", "click 0");
            Assert.Single(Grid.GetRooms());
            // Relies on Unity's bool conversion giving false for a destroyed object.
            Assert.False(lower);
            Assert.Null(Grid.m_RoomArray[8, 1, 8]);
            Assert.Equal(Color.clear, ground.GetPixel(8, 8));
        }

        [Fact]
        public void RepairModePaysTheCostAndRestoresQuality()
        {
            Room room = Place("Generator", 0.5f, 0.5f);
            // Quality is forced to 40 so the repair has something to restore; repairing from 40 is
            // expected to cost 6.
            SetField(room, "m_Quality", 40f);
            int money = MoneySystem.MAIN.m_Money;

            Play("button Repair", "point 0.5 2 0.5", "click 0");
            Assert.Equal(100f, Quality(room));
            Assert.Equal(money - 6, MoneySystem.MAIN.m_Money);
        }

        [Fact]
        public void GridPassSendsEffectsFillsRoomsFromDemandAndChangesIncome()
        {
            // Time is paused, yet incomes are expected to change, so grid passes run while the
            // calendar stands still.
            Play("button Speed Pause");
            Room apartment = Place("Apartment", 1.5f, 0.5f);
            InhabitantType students = Template("Apartment").m_InhabitantType;
            DemandController.AddDemand(students, 3);
            Play("wait 150");
            // Alone, the apartment earns -2 and takes none of the 3 students in demand.
            Assert.Equal(-2, apartment.GetIncome());
            Assert.True(DemandController.HasDemand(students, 3));

            Place("Generator", 0.5f, 0.5f);
            Play("wait 150");
            // Beside a Generator it earns 12 and fewer than 2 students remain in demand; the
            // balance is 12 plus the Generator's -2 (see the next Fact), shown as +10.
            Assert.Equal(12, apartment.GetIncome());
            Assert.False(DemandController.HasDemand(students, 2));
            Assert.Equal("+10", Text("BalanceText"));
        }

        [Fact]
        public void MoneyDisplayShowsTheBalancePaidAtTheMonthEnd()
        {
            Place("Generator", 0.5f, 0.5f);
            // After 70 frames the single Generator's balance, -2, is shown, but nothing has been
            // paid: money is still 200 - 15 - 1 = 184.
            Play("wait 70");
            Assert.Equal("-2", Text("BalanceText"));
            Assert.Equal("184", Text("MoneyText"));

            // At double speed 300 frames reach a month end: the -2 balance is paid and the 50 that
            // the date events Fact sees paid arrives, giving 232.
            Play("button Speed x2", "wait 300");
            Assert.Equal(184 - 2 + 50, MoneySystem.MAIN.m_Money);
            Assert.Equal("232", Text("MoneyText"));
        }

        [Fact]
        public void CalendarRunsByTheSpeedAndRollsTheYearAfterDecember()
        {
            // The display reads day.month.year; pausing freezes it, and double speed reaches 1
            // February after 151 more frames.
            Play("wait 300");
            Assert.Equal("16.01.2028", Text("DateDisplay"));
            Play("button Speed Pause", "wait 300");
            Assert.Equal("16.01.2028", Text("DateDisplay"));
            Play("button Speed x2", "wait 151");
            Assert.Equal("01.02.2028", Text("DateDisplay"));

            DateArgs month = null;
            // The handler keeps the args of the last MonthChanged, which the year roll sets.
            GridEvents.MonthChanged += (sender, args) => month = args;
            // Months count from 0 (see the DateArgs check below), so 10 puts the calendar in
            // November.
            SetField(TimeSystem.MAIN, "m_Month", 10);
            Play("wait 300");
            Assert.Equal("01.12.2028", Text("DateDisplay"));
            Play("wait 290");
            Assert.Equal("31.12.2028", Text("DateDisplay"));
            Play("wait 10");
            Assert.Equal("01.01.2029", Text("DateDisplay"));
            // DateArgs counts day and month from 0, so 1 January 2029 is (0, 0, 2029).
            Assert.Equal((0, 0, 2029), (month.day, month.month, month.year));
            // Also zero-based: (30, 11, 2028) is 31 December 2028, a Sunday, and (0, 0, 2029) is 1
            // January 2029, a Monday, which GetWeekDay numbers 0.
            Assert.Equal("Sunday", TimeSystem.GetWeekDayName(30, 11, 2028));
            Assert.Equal(0, TimeSystem.GetWeekDay(0, 0, 2029));
        }

        [Fact]
        public void RoomsWearOutEachMonth()
        {
            Room room = Place("Generator", 0.5f, 0.5f);
            // 600 frames at normal speed pass one month end, and the wear is a 36th of full
            // quality: 100 - 100/36 ≈ 97.222, compared to 3 decimals.
            Play("wait 600");
            Assert.Equal(100f - 100f / 36, Quality(room), 3);
        }

        [Fact]
        public void DemandDisplayShowsTheDemandOfItsType()
        {
            InhabitantType students = Template("Apartment").m_InhabitantType;
            // Demand adds and subtracts, 3 - 1 = 2 is shown, another type stays 0, and
            // HasDemand(type, n) holds when at least n are wanted.
            DemandController.AddDemand(students, 3);
            DemandController.RemoveDemand(students, 1);
            Assert.Equal("2", Text("Students Demand"));
            Assert.Equal("0", Text("Families Demand"));
            Assert.True(DemandController.HasDemand(students, 2));
            Assert.False(DemandController.HasDemand(students, 3));
        }

        [Fact]
        public void DateEventsAddDemandWriteHistoryPayAndTheOneShotFiresOnce()
        {
            // The array is read once and checked later through the same reference, so the
            // controller is expected to fill it in place.
            var history = (HistoryEntry[])Field(HistoryController.MAIN, "m_Entries");
            // By 610 frames the first month has ended: demand rose to 2 students and 1 family, the
            // grant lifted money from 200 to 250, and its entry is first in the history.
            Play("wait 610");
            Assert.Equal("2", Text("Students Demand"));
            Assert.Equal("1", Text("Families Demand"));
            Assert.Equal(250, MoneySystem.MAIN.m_Money);
            Assert.Equal("The city pays 50 for the new tower in month 1.", history[0].m_Text);
            // The grant sits at index 1 of the listened events; a fresh DateUserEvent overwritten
            // from its JSON also counts as registered, so registration is matched by content, not
            // by instance.
            UserEvent grant = UserEventController.MAIN.m_ListenToEvents[1];
            Assert.True(UserEventController.EventRegistered(grant));
            UserEvent reloaded = ScriptableObject.CreateInstance<DateUserEvent>();
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(grant), reloaded);
            Assert.True(UserEventController.EventRegistered(reloaded));

            // Another month adds 2 students, but the one-shot grant neither pays again nor writes
            // a second entry.
            Play("wait 600");
            Assert.Equal("4", Text("Students Demand"));
            Assert.Equal(250, MoneySystem.MAIN.m_Money);
            Assert.Null(history[1]);
        }

        [Fact]
        public void HistoryKeepsTheNewestFirstAndDropsTheOldest()
        {
            HistoryEntry told = null;
            GridEvents.HistoryEntryAdded += (sender, args) => told = args.entry;
            // Creating a HistoryEntry registers it; after ten entries the first sits last, at
            // index 9.
            HistoryEntry first = new HistoryEntry("first", "");
            for (int i = 1; i < 10; i++) new HistoryEntry("entry " + i, "");
            var entries = (HistoryEntry[])Field(HistoryController.MAIN, "m_Entries");
            Assert.Equal(first, entries[9]);

            // An eleventh entry goes to index 0, is reported through HistoryEntryAdded and pushes
            // the first one out.
            HistoryEntry last = new HistoryEntry("last", "");
            Assert.Equal(last, told);
            Assert.Equal(last, entries[0]);
            Assert.DoesNotContain(first, entries);
        }

        [Fact]
        public void FloorPickerOpensPacksAndSetsTheActiveFloor()
        {
            PELDETEC.UI.MiniMapSystem miniMap = Find<PELDETEC.UI.MiniMapSystem>("MiniMap");
            // The pack prefab is resized before the packs are built during the next 30 frames; two
            // packs result, the first one active.
            miniMap.m_FloorPackPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 40.1f);
            Play("wait 30");
            var packs = Object.FindObjectsOfType<PELDETEC.UI.FloorPack>();
            Assert.Equal(2, packs.Length);
            Assert.Equal(0, miniMap.m_ActivePackID);

            // Clicking the second pack makes it active and closes the first to m_ClosedPackSize.
            ClickOn(packs[1].m_RectTransform);
            Play("wait 30");
            Assert.Equal(1, miniMap.m_ActivePackID);
            Assert.Equal(miniMap.m_ClosedPackSize, packs[0].m_RectTransform.sizeDelta.y);

            // The Floor whose m_PackID is 13 sets active floor 13, and Floor Up then steps to 14.
            ClickOn(Object.FindObjectsOfType<PELDETEC.UI.Floor>().Single(f => f.m_PackID == 13).m_RectTransform);
            Assert.Equal(13, Grid.GetActiveFloor());
            Play("button Floor Up");
            Assert.Equal(14, Grid.GetActiveFloor());
        }

        static void ClickOn(RectTransform rect)
        {
            // Corners 0 and 2 are bottom left and top right, so their mean is the centre; it is
            // sent as a mouse position, which is in pixels only while GetWorldCorners leaves the
            // corners unconverted, that is, without a Screen Space - Camera canvas.
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            Vector3 centre = (corners[0] + corners[2]) / 2;
            Play($"mouse {centre.x} {centre.y}", "click 0");
        }

        [Fact]
        public void ReloadingTheSceneLeavesNoHandlerOfItsDestroyedObjects()
        {
            Place("Generator", 0.5f, 0.5f);
            SceneManager.LoadScene(0);
            Play("wait 1");

            // Every public field of GridEvents is read as a static delegate, so a non-delegate or
            // instance field there makes this Fact throw; a field left null gives an empty list. A
            // handler on a Component must belong to one still alive, by Unity's bool conversion.
            foreach (FieldInfo field in typeof(GridEvents).GetFields())
                foreach (Delegate handler in ((Delegate)field.GetValue(null))?.GetInvocationList() ?? new Delegate[0])
                    Assert.True(!(handler.Target is Component component) || component, field.Name + " keeps a destroyed " + handler.Target.GetType().Name);
        }

        [Fact]
        public void CameraRotationButtonsTurnTheCamera()
        {
            // Rotate Left turns the rig to yaw 90; two Rotate Right presses go to 90 - 180 = -90,
            // the same as 270, and 120 frames let each turn settle within half a degree.
            Play("button Rotate Left", "wait 120");
            Assert.True(Quaternion.Angle(GameObject.Find("CameraRig").transform.rotation, Quaternion.Euler(0, 90, 0)) < 0.5f);
            Play("button Rotate Right", "button Rotate Right", "wait 120");
            Assert.True(Quaternion.Angle(GameObject.Find("CameraRig").transform.rotation, Quaternion.Euler(0, 270, 0)) < 0.5f);
        }

        [Fact]
        public void RequirementIconsAreDrawnOverARoomMissingThem()
        {
            // An apartment alone on floor 1, with that floor active, shows three requirement icons
            // in this order: power, garden, students.
            Place("Apartment", 0.5f, 0.5f);
            Grid.SetActiveFloor(1);
            Play("wait 70");
            Assert.Equal(new[] { "Power icon", "Garden icon", "Students icon" }, GUI.drawnTextures.Select(t => t.texture.name));
        }

        [Fact]
        public void LoadBringsBackTheSavedRoomsAndHistory()
        {
            Room room = Place("Apartment", 0.5f, 0.5f);
            SetField(room, "m_Quality", 70f);
            SetField(room, "m_Inhabitants", 1);
            new HistoryEntry("saved", "", null, room);
            SaveController.Save("a");
            // The saved state has quality 70, one inhabitant and a history entry that selects the
            // room, and the room's OnSave output is expected to include its guid.
            Assert.Contains(room.guid.ToString(), room.OnSave());

            SetField(room, "m_Quality", 10f);
            SetField(room, "m_Inhabitants", 0);
            new HistoryEntry("later", "");
            Room later = Place("Generator", 3.5f, 3.5f);
            SaveController.Save("b");
            // Loading a restores the same Room object with its saved values, puts the saved entry
            // back on top with that room selected, and removes the Generator placed after the
            // save.
            SaveController.Load("a");

            Assert.Equal(70f, Quality(room));
            Assert.Equal(1, Field(room, "m_Inhabitants"));
            HistoryEntry saved = ((HistoryEntry[])Field(HistoryController.MAIN, "m_Entries"))[0];
            Assert.Equal("saved", saved.m_Title);
            Assert.Same(room, saved.m_Selected);
            Assert.Equal(new[] { Grid.BasicRoom(), room }, Grid.GetRooms());

            // After a demolish and one frame, loading b brings back the Generator, and after a
            // pass the balance equals its income alone, so the base adds nothing.
            Grid.DemolishRoom(room);
            Play("wait 1");
            SaveController.Load("b");
            Assert.Equal(new[] { Grid.BasicRoom(), later }, Grid.GetRooms());
            Play("wait 150");
            Assert.Equal(later.GetIncome(), MoneySystem.MAIN.m_Balance);
        }

        [Fact]
        public void CastValidRoomPositionNeedsSupportRoomAndBoundsAndDropsByTheSmallestFall()
        {
            RoomTemplate townhouse = Template("Townhouse");
            Room room = Grid.BasicRoom();
            Vector3Int root = Vector3Int.zero;
            Vector3Int[] cells;
            int floors = 0;

            // Cast from (8, 6, 8), the two-floor townhouse falls onto the base and fills floors 1
            // and 2, and floors sums their numbers, 1 + 2.
            Assert.True(Grid.CastValidRoomPosition(new Vector3Int(8, 6, 8), Quaternion.identity, townhouse, ref root, out cells, ref floors));
            Assert.Equal(new[] { new Vector3Int(8, 1, 8), new Vector3Int(8, 2, 8) }, cells);
            Assert.Equal(1 + 2, floors);

            // Any non-null entry occupies a cell; with floors 1 and 2 taken the townhouse lands on
            // them at root (8, 3, 8) with floors 3 + 4.
            Grid.m_RoomArray[8, 1, 8] = Grid.m_RoomArray[8, 2, 8] = room;
            Assert.True(Grid.CastValidRoomPosition(new Vector3Int(8, 6, 8), Quaternion.identity, townhouse, ref root, out cells, ref floors));
            Assert.Equal(new Vector3Int(8, 3, 8), root);
            Assert.Equal(3 + 4, floors);

            // Starting inside the occupied cell (8, 2, 8) fails.
            Assert.False(Grid.CastValidRoomPosition(new Vector3Int(8, 2, 8), Quaternion.identity, townhouse, ref root, out cells, ref floors));
            // Resting on a room at floor 19, the townhouse would need floors 20 and 21, which is
            // expected to be out of bounds.
            Grid.m_RoomArray[8, 19, 8] = room;
            Assert.False(Grid.CastValidRoomPosition(new Vector3Int(8, 20, 8), Quaternion.identity, townhouse, ref root, out cells, ref floors));
            // With cell (3, 0, 3) cleared that column has nothing to land on, and z -1 lies
            // outside the grid.
            Grid.m_RoomArray[3, 0, 3] = null;
            Assert.False(Grid.CastValidRoomPosition(new Vector3Int(3, 6, 3), Quaternion.identity, townhouse, ref root, out cells, ref floors));
            Assert.False(Grid.CastValidRoomPosition(new Vector3Int(8, 6, -1), Quaternion.identity, townhouse, ref root, out cells, ref floors));

            // A voxel over (8, 2, 8) falls 3, one higher up over (9, 3, 8) would fall 5: the shape falls 3.
            RoomTemplate stepped = ScriptableObject.CreateInstance<RoomTemplate>();
            stepped.m_VoxelGrid = new PELDETEC.RoomVoxelArray(2, 4, 1);
            stepped.m_VoxelGrid[0, 0, 0] = stepped.m_VoxelGrid[1, 3, 0] = new RoomVoxel { m_Type = RoomVoxel.VoxelType.Normal };
            Grid.m_RoomArray[9, 1, 8] = Grid.m_RoomArray[9, 2, 8] = Grid.m_RoomArray[9, 3, 8] = room;
            Assert.True(Grid.CastValidRoomPosition(new Vector3Int(8, 6, 8), Quaternion.identity, stepped, ref root, out cells, ref floors));
            Assert.Equal(new[] { new Vector3Int(8, 3, 8), new Vector3Int(9, 6, 8) }, cells);
        }
    }
}
