/*
 * Exercises scene 1 in the same way: each Fact hands Play command strings and checks the
 * GameController's money and messages, the RoomGrid's registered rooms and cell array, drawn GUI
 * labels and meshes, and uGUI text. The constructor caches the controller and grid found by name,
 * so a Fact in which the controller is destroyed looks it up again. Drop wraps the build, point,
 * click and fall sequence, and Placed builds rooms in code to call PlaceRoom directly. Expected
 * money is spelled out from the start of 100, such as 100 - 21.
 */
using System.Linq;
using Legacy;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LegacyTests : SceneTest
    {
        readonly GameController controller;
        readonly RoomGrid grid;

        /// <summary>
        /// Runs on scene 1, and the controller and grid are then found by object name.
        /// </summary>
        public LegacyTests() : base(1)
        {
            controller = Find<GameController>("GameController");
            grid = Find<RoomGrid>("RoomGrid");
        }

        /// <summary>Picks a room with its build button (that click arms the drop), drops it over the world point and lets it fall.</summary>
        Room Drop(string room, string point)
        {
            // The count is taken first so Drop fails at once unless exactly one room was
            // registered, and a refused drop never reaches Last.
            int before = grid.m_RegisteredRooms.Count;
            // The 30 frames let the dragged room follow the pointer; the 60 after the click let it
            // fall and register.
            Play("button Build " + room, "point " + point, "wait 30", "click 0", "wait 60");
            Assert.Equal(before + 1, grid.m_RegisteredRooms.Count);
            return grid.m_RegisteredRooms.Last();
        }

        static string TextOf(string name) { return Find<Text>(name).text; }

        [Fact]
        public void DragShowsPriceRotatesAndCancels()
        {
            // While dragging, the price is drawn as the GUI label -21€.
            Play("button Build Dorm", "point 0.5 1 0.5", "wait 30");
            Assert.Contains(GUI.drawnLabels, l => l.text == "-21€");
            // m_DraggedRoom is read by name to follow the dragged object after the rotation and
            // cancel.
            var dragged = (GameObject)Field(controller, "m_DraggedRoom");

            // Key A starts a turn; after 120 frames the room should be within 5 degrees of yaw 90.
            Play("key A", "wait 120");
            Assert.True(Quaternion.Angle(dragged.transform.rotation, Quaternion.Euler(0, 90, 0)) < 5);

            // Right click destroys the dragged room, clears the label, registers nothing and
            // charges nothing.
            Play("click 1", "wait 2");
            Assert.False(dragged);
            Assert.Empty(GUI.drawnLabels);
            Assert.Empty(grid.m_RegisteredRooms);
            Assert.Equal(100, controller.m_Money);
        }

        [Fact]
        public void DropPlacesTheRoomAndCharges()
        {
            // Dropped at world (0.5, 1, 0.5) the Dorm lands in cell (4, 1, 4), as legacy cells sit
            // 4 off world x and z; 21 is charged, 100 - 21 = 79, and shown as a message.
            Play("button Build Dorm", "point 0.5 1 0.5", "wait 30", "key A", "click 0", "wait 60");

            Room room = Assert.Single(grid.m_RegisteredRooms);
            Assert.Same(room, grid.m_RoomArray[4, 1, 4]);
            Assert.Equal(100 - 21, controller.m_Money);
            Assert.Equal("-21€", TextOf("Message(Clone)"));

            // With m_Swing off the Park lands exactly in cell (6, 1, 6) for world (2.5, 1, 2.5).
            controller.m_Swing = false;
            Assert.Same(Drop("Park", "2.5 1 2.5"), grid.m_RoomArray[6, 1, 6]);
        }

        [Fact]
        public void PickingARoomWhileOneFallsKeepsTheNewOne()
        {
            // The Park is picked right after the Dorm's drop click; the falling Dorm still
            // registers, and the Park stays the dragged room until right click destroys it.
            Play("button Build Dorm", "point 0.5 1 0.5", "wait 30", "click 0", "button Build Park", "wait 60");
            Assert.Single(grid.m_RegisteredRooms);
            var park = (GameObject)Field(controller, "m_DraggedRoom");
            Assert.Equal("Park(Clone)", park.name);

            Play("click 1", "wait 2");
            Assert.False(park);
        }

        [Fact]
        public void DropNeedsTheLabelledPrice()
        {
            // Money 20 is one short of the Dorm's 21: the drop is refused, nothing is charged and
            // the message says Too Expensive!.
            controller.m_Money = 20;
            Play("button Build Dorm", "point 1.5 1 3.5", "wait 30");
            Assert.Contains(GUI.drawnLabels, l => l.text == "-21€");

            Play("click 0", "wait 60");
            Assert.Empty(grid.m_RegisteredRooms);
            Assert.Equal(20, controller.m_Money);
            Assert.Equal("Too Expensive!", TextOf("Message(Clone)"));
        }

        [Fact]
        public void ClickOpensDetailsAndRepairCharges()
        {
            Room room = Drop("Dorm", "0.5 1 0.5");
            // Left click on a placed room opens DetailView with its title, income 8€, inhabitation
            // and exactly one condition row.
            Play("point 0.5 1.5 0.5", "click 0", "wait 1");

            Assert.True(GameObject.Find("DetailView"));
            Assert.Equal("Dorm", TextOf("Detail Title"));
            Assert.Equal("8€", TextOf("Detail Income"));
            Assert.Equal("Inhabited: Yes", TextOf("Detail Inhabited"));
            Assert.Equal("Likes", TextOf("Condition 1 State"));
            Assert.Equal("Park", TextOf("Condition 1 Name"));
            Assert.Equal("0€", TextOf("Condition 1 Mod"));
            Assert.Null(GameObject.Find("Condition 2"));

            // At quality 50 the caption offers repair for 12€; paying it takes 79 down to 67,
            // restores 100 and keeps the view open.
            room.m_Quality = 50;
            Play("wait 1");
            Assert.Equal("Repair for 12€", TextOf("Detail Repair Caption"));
            Play("button Detail Repair");
            Assert.Equal(79 - 12, controller.m_Money);
            Assert.Equal(100, room.m_Quality);
            Assert.True(GameObject.Find("DetailView"));

            // A click where no room stands closes the view.
            Play("point 2.5 1 2.5", "click 0", "wait 1");
            Assert.Null(GameObject.Find("DetailView"));
        }

        [Fact]
        public void RightClickDemolishesButNotARoomCarryingAnother()
        {
            Room lower = Drop("Dorm", "0.5 1 0.5");
            // m_ActiveFloor is set to the floor of each target before the drop or click that
            // follows.
            grid.m_ActiveFloor = 2;
            Room upper = Drop("Park", "0.5 2 0.5");
            Assert.Same(upper, grid.m_RoomArray[4, 2, 4]);

            grid.m_ActiveFloor = 1;
            // The lower Dorm carries the Park, so right click on it leaves both rooms.
            Play("point 0.5 1.5 0.5", "click 1", "wait 1");
            Assert.Equal(new[] { lower, upper }, grid.m_RegisteredRooms);

            grid.m_ActiveFloor = 2;
            // The Park goes first and clears cell (4, 2, 4); then the Dorm can be removed.
            Play("point 0.5 2.5 0.5", "click 1", "wait 1");
            Assert.False(upper);
            Assert.Null(grid.m_RoomArray[4, 2, 4]);

            Play("point 0.5 1.5 0.5", "click 1", "wait 1");
            Assert.False(lower);
            Assert.Empty(grid.m_RegisteredRooms);
            Assert.Null(grid.m_RoomArray[4, 1, 4]);
        }

        [Fact]
        public void MonthEndPaysBalanceGrowsDemandWearsRooms()
        {
            Room dorm = Drop("Dorm", "0.5 1 0.5");
            int ended = 0;
            // OnMonthEnd is a delegate on the controller; the counter shows exactly one month end
            // in 520 frames.
            controller.OnMonthEnd += () => ended++;
            Assert.Equal(3, controller.GetDemand().GetDemand(Demand.Kind.Student));

            Play("wait 520");
            Assert.Equal(1, ended);
            // The month end pays the Dorm's income, 79 + 8 = 87, adds 4 to the student demand of
            // 3, brings single demand to 2 and wears the Dorm by 5 to 95.
            Assert.Equal(79 + 8, controller.m_Money);
            Assert.Equal(3 + 4, controller.GetDemand().GetDemand(Demand.Kind.Student));
            Assert.Equal(2, controller.GetDemand().GetDemand(Demand.Kind.Single));
            Assert.Equal(95, dorm.m_Quality);
        }

        [Fact]
        public void ShortfallsGetInjectionsThenTheGameEnds()
        {
            // Each fall below zero gets the next injection, 50, 100, then 150, so -10 becomes 40,
            // 90 and 140 after a frame.
            foreach (int injected in new[] { 50, 100, 150 })
            {
                controller.m_Money = -10;
                Play("wait 1");
                Assert.Equal(injected - 10, controller.m_Money);
            }

            // The fourth shortfall ends the game: the cached controller is destroyed, and a new
            // one found by name holds 100.
            controller.m_Money = -10;
            Play("wait 1");
            Assert.False(controller);
            Assert.Equal(100, Find<GameController>("GameController").m_Money);
        }

        [Fact]
        public void UnlockOpensTheGymUntilItsMonthsRunOut()
        {
            Button gym = Find<Button>("Build Gym");
            TimeLock timeLock = Find<TimeLock>("Gym Lock");
            // Unlocking costs 40: with 30 it is refused and nothing changes, with 100 it leaves
            // 60, enables the Gym button and shows 12 months.
            controller.m_Money = 30;
            Play("button Unlock Gym");
            Assert.False(gym.interactable);
            Assert.Equal(30, controller.m_Money);

            controller.m_Money = 100;
            Play("button Unlock Gym");
            Assert.Equal(60, controller.m_Money);
            Assert.True(gym.interactable);
            Assert.Equal("12m", TextOf("Gym Lock"));

            // OnMonthEnd is invoked directly as a delegate, so the lock counts down without the
            // calendar; the label updates on the next frame.
            controller.OnMonthEnd();
            Play("wait 1");
            Assert.Equal("11m", TextOf("Gym Lock"));
            // After 11 month ends one month is left and the Gym is still open; the 12th closes it.
            for (int i = 0; i < 10; i++) controller.OnMonthEnd();
            Assert.True(gym.interactable);
            controller.OnMonthEnd();
            Assert.False(gym.interactable);

            // Unlock(-1) opens the lock with no end: month ends no longer close it and the label
            // shows ∞.
            timeLock.Unlock(-1);
            for (int i = 0; i < 3; i++) controller.OnMonthEnd();
            Play("wait 1");
            Assert.True(gym.interactable);
            Assert.Equal("∞", TextOf("Gym Lock"));
        }

        [Fact]
        public void OverlayButtonsShowTheChosenEffect()
        {
            Drop("Park", "0.5 1 0.5");

            // With only a Park placed, the Students overlay draws one mesh without vertices, while
            // the Park overlay draws vertices.
            Play("button Show Students", "wait 1");
            Assert.Equal(Effect.Students, grid.m_DisplayEffect);
            Assert.Empty(Assert.Single(Graphics.drawn).mesh.vertices);

            Play("button Show Park", "wait 1");
            Assert.Equal(Effect.Park, grid.m_DisplayEffect);
            Assert.NotEmpty(Assert.Single(Graphics.drawn).mesh.vertices);

            // Choosing the shown effect again switches the overlay off, so nothing is drawn.
            Play("button Show Park", "wait 1");
            Assert.Equal(Effect.None, grid.m_DisplayEffect);
            Assert.Empty(Graphics.drawn);
        }

        [Fact]
        public void FloorButtonSetsTheActiveFloorAndLiftsTheCamera()
        {
            MiniMapSystem miniMap = Find<MiniMapSystem>("MiniMap");
            miniMap.m_FloorPackPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 40.1f);
            Play("wait 30");
            RectTransform floor = Object.FindObjectsOfType<Floor>().Single(f => f.m_PackID == 3).m_RectTransform;
            // Centre of the floor element from its pivot: the offset is (0.5 - pivot) × size, so
            // pivot (0, 0) at size (60, 40.1) adds (30, 20.05) and pivot (0.5, 0.5) adds nothing.
            // Invariant formatting keeps a decimal point whatever the culture.
            Vector3 centre = floor.position + new Vector3((0.5f - floor.pivot.x) * floor.sizeDelta.x, (0.5f - floor.pivot.y) * floor.sizeDelta.y, 0);
            Play(System.FormattableString.Invariant($"mouse {centre.x} {centre.y}"), "click 0", "wait 120");

            Assert.Equal(3, grid.m_ActiveFloor);
            // The camera rig rises to floor 3 above the grid's own height, to one decimal after
            // 120 frames.
            Assert.Equal(3 + grid.transform.position.y, GameObject.Find("CameraRig").transform.position.y, 1);

            FloorPack[] packs = Object.FindObjectsOfType<FloorPack>();
            // Opening the second pack in code, after 30 frames, leaves the first at the closed
            // size and the second at the open size.
            packs[1].Open();
            Play("wait 30");
            Assert.Equal(miniMap.m_ClosedPackSize, packs[0].m_RectTransform.sizeDelta.y);
            Assert.Equal(miniMap.m_OpenPackSize, packs[1].m_RectTransform.sizeDelta.y);
        }

        [Fact]
        public void IntFunctionRestoresItsGetterFromJson()
        {
            // The getter is bound to the live controller; after the JSON round trip the restored
            // function still reads that controller's current money, 100 and then 7.
            var function = new IntFunction { m_GetValue = controller.GetMoney };

            IntFunction restored = JsonUtility.FromJson<IntFunction>(JsonUtility.ToJson(function));

            Assert.Equal(100, restored.Evaluate());
            controller.m_Money = 7;
            Assert.Equal(7, restored.Evaluate());
        }

        /// <summary>
        /// Builds a one-column room of height stacked Normal voxels at world (x, y, z) and checks
        /// PlaceRoom's answer: -1 for a refusal, otherwise the floor numbers of its cells added up
        /// as the fee.
        /// </summary>
        Room Placed(int height, float x, float y, float z, int expected)
        {
            Room room = new GameObject("room").AddComponent<Room>();
            room.m_VoxelGrid = new RoomVoxelArray(1, height, 1);
            for (int i = 0; i < height; i++) room.m_VoxelGrid[0, i, 0] = new RoomVoxel { type = RoomVoxel.VoxelType.Normal };
            room.transform.position = new Vector3(x, y, z);
            Assert.Equal(expected, grid.PlaceRoom(room));
            return room;
        }

        [Fact]
        public void PlaceRoomRefusesOutsideOverlapAndFloatingAndCountsFloorFees()
        {
            // (0, 1, 0) is cell (4, 1, 4) on floor 1, fee 1; the same spot again overlaps.
            Placed(1, 0, 1, 0, 1);
            Placed(1, 0, 1, 0, -1);
            // World x 4 is cell 8, expected outside; a room reaching down to floor 0 is refused;
            // floor 3 with nothing below floats.
            Placed(1, 4, 1, 0, -1);
            Placed(2, 2, 0, 2, -1);
            Placed(1, 2, 3, 2, -1);
            // On top of the first room, floor 2 costs 2; the two-high gym on floors 1 and 2 pays 1
            // + 2.
            Placed(1, 0, 2, 0, 2);
            Room gym = Placed(2, 2, 1, 2, 1 + 2);
            Assert.Equal(3, grid.m_RegisteredRooms.Count);
            Assert.Same(gym, grid.m_RoomArray[6, 2, 6]);

            // Demolish empties every cell of the gym, floor 1 included, and unregisters it.
            grid.Demolish(gym);
            Assert.Null(grid.m_RoomArray[6, 1, 6]);
            Assert.Equal(2, grid.m_RegisteredRooms.Count);
        }
    }
}
