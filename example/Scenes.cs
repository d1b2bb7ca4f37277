// The scenes the Unity project held, built in code: scene 0 is the game (PELDETEC), scene 1 the
// legacy game (Legacy), whose canvas is Screen Space - Camera. Each builder makes the scene under
// one inactive root, sets every field, then activates the root, so Awake sees the fields as in a
// loaded scene. Prefabs sit under a separate holder that stays inactive, so they never run. Art
// is blank.
using System.Collections.Generic;
using PELDETEC;
using PELDETEC.Essentials;
using PELDETEC.History;
using PELDETEC.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds each scene from code when SceneManager asks for it. s_Blank and s_Material are shared
    /// by every helper and are replaced by NewArt at the start of each build, so any helper that
    /// reads them has to run after NewArt.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// One blank texture reused for most icons and button faces. Textures that must be told
        /// apart in `screen` output are made by Blank with their own names.
        /// </summary>
        static Texture2D s_Blank;
        /// <summary>
        /// The material for every model mesh made by Model.
        /// </summary>
        static Material s_Material;

        /// <summary>
        /// Playing the legacy game (first 1), it is scene 0 too: its game over restarts it with
        /// LoadScene(0), its own project's first scene.
        /// </summary>
        public static void Register(int first = 0)
        {
            // With first 1 the legacy builder fills both slots, so the legacy game's LoadScene(0)
            // reloads the legacy scene and not the main game.
            SceneManager.RegisterScene(0, first == 1 ? BuildLegacy : BuildGame);
            SceneManager.RegisterScene(1, BuildLegacy);
        }

        #region Scene 0: the game
        /// <summary>
        /// The order matters: NewArt before any asset that uses s_Blank, the templates before the
        /// grid and the systems, and root activation last.
        /// </summary>
        public static void BuildGame()
        {
            // Both holders start inactive. The root is switched on at the end, but the prefab
            // holder never is, so prefab components keep their fields untouched until they are
            // cloned.
            Transform root = Holder("Game Scene"), prefabs = Holder("Game Prefabs");
            NewArt();
            // The main game scene reuses the legacy CameraController rig, with the pivot raised 2
            // and the camera 16 up and 20 back.
            CameraRig(root, new Vector3(0, 2, 0), new Vector3(0, 16, -20));

            // Assets.
            InhabitantType students = Inhabitant("Students", new Color(0.2f, 0.5f, 1f));
            InhabitantType families = Inhabitant("Families", new Color(1f, 0.6f, 0.2f));
            // The effects carry only an icon. Rooms are tied to them through the EffectSender and
            // EffectReciever entries set on the templates below.
            Effect power = Asset<Effect>("Power"), garden = Asset<Effect>("Garden");
            power.m_Icon = Blank("Power icon");
            garden.m_Icon = Blank("Garden icon");
            // Concrete has m_GivesSupport set and is the matter of every template here, Ground
            // included.
            RoomMatter concrete = Asset<RoomMatter>("Concrete");
            concrete.m_Title = "Concrete";
            concrete.m_Description = "Carries the rooms built on top.";
            concrete.m_GivesSupport = true;
            SoundPackage placeSounds = Sounds("Place Sounds");
            GameObject placeParticles = Particles("Place Particles", prefabs);

            // The apartment holds 2 students and takes two receivers: power checked FlatRadial
            // within radius 1, and garden marked Optional with m_ExtraIncome 2. The generator
            // sends power FlatRadial with radius 2 and the townhouse sends garden Radial with
            // radius 2.
            RoomTemplate apartment = Template("Apartment", new Vector3Int(1, 1, 1), concrete, prefabs, placeSounds, placeParticles);
            apartment.m_Cost = 20;
            apartment.m_Income = 12;
            apartment.m_IdleCost = 2;
            apartment.m_InhabitantType = students;
            apartment.m_InhabitantAmount = 2;
            apartment.m_RecievedEffects = new[]
            {
                new EffectReciever { m_Effect = power, m_CheckMethod = EffectReciever.CheckMethod.FlatRadial, m_Radius = 1 },
                new EffectReciever { m_Effect = garden, m_RequirementState = EffectReciever.RequirementState.Optional, m_ExtraIncome = 2 },
            };
            RoomTemplate generator = Template("Generator", new Vector3Int(1, 1, 1), concrete, prefabs, placeSounds, placeParticles);
            generator.m_Cost = 15;
            // A negative income makes the generator cost 2 per payout instead of earning.
            generator.m_Income = -2;
            generator.m_SendEffects = new[] { new EffectSender { m_Effect = power, m_SpreadMethod = EffectSender.SpreadMethod.FlatRadial, m_Radius = 2 } };
            // The townhouse is 1 x 2 x 1, so Template fills two voxels and its model is two cells
            // tall.
            RoomTemplate townhouse = Template("Townhouse", new Vector3Int(1, 2, 1), concrete, prefabs, placeSounds, placeParticles);
            townhouse.m_Cost = 30;
            townhouse.m_Income = 10;
            townhouse.m_IdleCost = 1;
            townhouse.m_InhabitantType = families;
            townhouse.m_InhabitantAmount = 1;
            townhouse.m_SendEffects = new[] { new EffectSender { m_Effect = garden, m_SpreadMethod = EffectSender.SpreadMethod.Radial, m_Radius = 2 } };
            // Ground gets no prefab holder, sounds or particles, so Template builds no model for
            // it. Ground serves only as the template of the base room that covers floor 0 below.
            RoomTemplate ground = Template("Ground", new Vector3Int(1, 1, 1), concrete, null, null, null);
            ground.m_HasDecay = false;

            // A Day event with m_Day 0 fires on the first day of every month (DayChanged reports
            // day 0 when a new month starts), so one repeatable asset adds demand each month; a
            // Month-flag event would fire only in the month equal to m_Month.
            DateUserEvent monthlyDemand = Asset<DateUserEvent>("Monthly Demand");
            monthlyDemand.m_DateType = DateUserEvent.DateType.Day;
            monthlyDemand.m_Day = 0;
            monthlyDemand.m_Repeatable = true;
            // Two separate DemandCastableEvent assets ("Add Students" +2, "Add Families" +1) are
            // cast together each time the event fires.
            monthlyDemand.m_CastableEvents = new CastableEvent[] { AddDemand(students, 2), AddDemand(families, 1) };
            DateUserEvent grant = Asset<DateUserEvent>("City Grant");
            // The grant uses the Month flag with m_Month 1 and leaves m_Repeatable unset. Its
            // entries are the history record followed by the +50 money event.
            grant.m_DateType = DateUserEvent.DateType.Month;
            grant.m_Month = 1;
            HistoryCastableEvent grantEntry = Asset<HistoryCastableEvent>("City Grant Entry");
            grantEntry.m_Title = "City grant";
            grantEntry.m_Text = "The city pays 50 for the new tower in month {2}.";
            grantEntry.m_Icon = s_Blank;
            MoneyCastableEvent grantMoney = Asset<MoneyCastableEvent>("City Grant Money");
            grantMoney.m_AddMoney = 50;
            grant.m_CastableEvents = new CastableEvent[] { grantEntry, grantMoney };

            // The grid: 8 x 20 x 8 half-sizes, so 16 x 21 x 16 cells, floor 0 is the ground.
            RoomGrid grid = Obj("RoomGrid", root, Vector3.zero).AddComponent<RoomGrid>();
            // m_Size holds half-sizes and RoomArray the full cell counts, so the two must agree: 2
            // x 8 = 16 on x and z, and 20 + 1 = 21 floors including ground floor 0.
            grid.m_Size = new Vector3Int(8, 20, 8);
            grid.m_RoomArray = new RoomArray(16, 21, 16);
            grid.m_PlacementMaterial = NewMaterial();
            grid.m_GroundMaterial = NewMaterial();
            // A single base room is registered over all 16 x 16 = 256 cells of floor 0, so the
            // whole ground layer is occupied by one Room with the Ground template.
            Room baseRoom = grid.BasicRoom();
            baseRoom.m_Template = ground;
            var groundCells = new List<Vector3Int>();
            for (int x = 0; x < 16; x++)
                for (int z = 0; z < 16; z++)
                    groundCells.Add(new Vector3Int(x, 0, z));
            grid.RegisterRoom(baseRoom, groundCells.ToArray());

            // The systems, one object each, named after their class.
            Named<Game>(root);
            // The numbers set on the systems are the starting state: placement debug on, 200
            // money, and 10 seconds per in-game month.
            Named<RoomPlacement>(root).m_Debug = true;
            Named<MoneySystem>(root).m_Money = 200;
            Named<TimeSystem>(root).m_SecondsPerMonth = 10;
            Named<DemandController>(root);
            Named<WarningSystem>(root);
            Named<HistoryController>(root);
            // The controller listens only to the two events in this array, so a new UserEvent
            // asset does nothing until it is added here.
            Named<UserEventController>(root).m_ListenToEvents = new UserEvent[] { monthlyDemand, grant };

            // The UI: top row money, date, demand and speeds; bottom row build menu and modes;
            // right side rotation, floor buttons and the minimap. Screen 1280 x 720.
            Transform canvas = Canvas(root);
            // Positions under the canvas are screen pixels of the centre, and the text children
            // are offset from the display's centre: money on the left, balance on the right.
            MoneyDisplay money = Ui("MoneyDisplay", canvas, new Vector2(120, 690), new Vector2(220, 40)).AddComponent<MoneyDisplay>();
            money.m_MoneyText = Tmp("MoneyText", money.transform, new Vector2(-50, 0), new Vector2(110, 30));
            money.m_BalanceText = Tmp("BalanceText", money.transform, new Vector2(60, 0), new Vector2(90, 30));
            DateDisplay date = Ui("DateDisplay", canvas, new Vector2(330, 690), new Vector2(160, 40)).AddComponent<DateDisplay>();
            // The date text sits on the DateDisplay object itself rather than on a child.
            date.m_DateDisplay = date.gameObject.AddComponent<TextMeshProUGUI>();
            Demand(students, canvas, new Vector2(480, 690));
            Demand(families, canvas, new Vector2(610, 690));
            // The caption strings are what `screen` shows on each raised overlay, and the object
            // names are what the `button` command takes.
            Speed("Speed Pause", "||", TimeSystem.SpeedMode.Pause, canvas, new Vector2(1030, 690));
            Speed("Speed Play", ">", TimeSystem.SpeedMode.Play, canvas, new Vector2(1090, 690));
            Speed("Speed x2", ">>", TimeSystem.SpeedMode.x2, canvas, new Vector2(1150, 690));
            Rotation("Rotate Left", "<", RotationArgs.Direction.Left, canvas, new Vector2(1030, 630));
            Rotation("Rotate Right", ">", RotationArgs.Direction.Right, canvas, new Vector2(1090, 630));
            Mode("Demolish", Game.GameMode.Demolish, canvas, new Vector2(900, 40));
            Mode("Repair", Game.GameMode.Repair, canvas, new Vector2(1020, 40));
            // The floor buttons call the grid's own IncreaseFloor and DecreaseFloor methods
            // directly.
            Button("Floor Up", "Up", canvas, new Vector2(1230, 630), new Vector2(60, 40), grid.IncreaseFloor);
            Button("Floor Down", "Down", canvas, new Vector2(1230, 70), new Vector2(60, 40), grid.DecreaseFloor);

            // The build menu: one category per template, all sharing the selection bar, so the
            // bar holds one button at a time and its clone is found by name.
            Transform barArea = Ui("SelectionBarArea", canvas, new Vector2(20, 80), new Vector2(300, 80)).transform;
            // The bar's pivot is its bottom-left corner, at the centre of a 300 x 80 area. It
            // starts 0 pixels high, and m_Size gives the 300 x 80 it works with.
            SelectionBar bar = Ui("SelectionBar", barArea, Vector2.zero, new Vector2(300, 0)).AddComponent<SelectionBar>();
            ((RectTransform)bar.transform).pivot = Vector2.zero;
            bar.gameObject.AddComponent<RawImage>().texture = s_Blank;
            // The bar is laid out 3 elements wide and 1 high with a 10 pixel border, and each
            // element is cloned from the TemplateButton prefab.
            bar.m_MaxElementCount = new Vector2Int(3, 1);
            bar.m_Border = new Vector2Int(10, 10);
            bar.m_Size = new Vector2Int(300, 80);
            bar.m_ButtonPlopSounds = placeSounds;
            bar.m_ButtonPrefab = TemplateButton(prefabs);
            bar.m_Arrow = Ui("SelectionArrow", canvas, new Vector2(80, 72), new Vector2(16, 8)).transform as RectTransform;
            bar.m_Arrow.gameObject.AddComponent<RawImage>().texture = s_Blank;
            // The arrow starts hidden and is left for SelectionBar to show.
            bar.m_Arrow.gameObject.SetActive(false);
            RoomTemplate[] templates = { apartment, generator, townhouse };
            for (int i = 0; i < templates.Length; i++)
            {
                // Categories sit 130 pixels apart from x 80. For i = 1 that is x 210, with the
                // overlay caption "Generator 15" from the title and cost.
                CategorySelector category = Ui("Build " + templates[i].m_Title, canvas, new Vector2(80 + 130 * i, 40), new Vector2(120, 50)).AddComponent<CategorySelector>();
                category.m_Templates = new[] { templates[i] };
                category.m_SelectionBar = bar;
                category.m_Overlay = Overlay(category.transform, templates[i].m_Title + " " + templates[i].m_Cost, 4).transform;
            }

            // The minimap: pivots at the bottom centre, packs and floors stack upwards.
            PELDETEC.UI.MiniMapSystem miniMap = Ui("MiniMap", canvas, new Vector2(1230, 100), new Vector2(60, 500), new Vector2(0.5f, 0)).AddComponent<PELDETEC.UI.MiniMapSystem>();
            miniMap.m_Grid = grid;
            miniMap.m_PackSize = 10;
            PELDETEC.UI.FloorPack pack = FloorButton<PELDETEC.UI.FloorPack>("FloorPack", prefabs, new Vector2(60, 40));
            // Caption returns the number Text that FloorButton put under the prefab, and the
            // Button listener opens the pack or activates the floor.
            pack.m_Normal = pack.m_Active = s_Blank;
            pack.m_FloorNumber = Caption(pack);
            pack.GetComponent<Button>().onClick.AddListener(pack.Open);
            miniMap.m_FloorPackPrefab = pack.gameObject;
            // The floor prefab is built the same way as the pack but smaller, and it has a third
            // texture for its disabled state.
            PELDETEC.UI.Floor floor = FloorButton<PELDETEC.UI.Floor>("Floor", prefabs, new Vector2(50, 36));
            floor.m_Normal = floor.m_Active = floor.m_Disabled = s_Blank;
            floor.m_FloorNumber = Caption(floor);
            floor.GetComponent<Button>().onClick.AddListener(floor.Activate);
            miniMap.m_FloorPrefab = floor.gameObject;

            // Activation comes only after every field is set, so Awake on each component under the
            // root reads the finished values.
            root.gameObject.SetActive(true);
        }

        /// <summary>
        /// Each inhabitant type gets its own named icon, "Students icon" or "Families icon", so the
        /// two show apart in `screen` output.
        /// </summary>
        static InhabitantType Inhabitant(string name, Color color)
        {
            InhabitantType type = Asset<InhabitantType>(name);
            type.m_Icon = Blank(name + " icon");
            type.m_Color = color;
            return type;
        }

        static DemandCastableEvent AddDemand(InhabitantType type, int amount)
        {
            // The asset is named after the type, for example "Add Students".
            DemandCastableEvent demand = Asset<DemandCastableEvent>("Add " + type.name);
            demand.m_DemandType = type;
            demand.m_AddDemand = amount;
            return demand;
        }

        /// <summary>A template with its art, voxel grid (size cells, all Normal) and model prefab.</summary>
        static RoomTemplate Template(string title, Vector3Int size, RoomMatter matter, Transform prefabs, SoundPackage sounds, GameObject particles)
        {
            // The title is both the asset name and m_Title. The description is made from the
            // lower-cased title, and thumbnail, type icon and icon are all the shared blank.
            RoomTemplate template = Asset<RoomTemplate>(title);
            template.m_Title = title;
            template.m_Description = "A " + title.ToLower() + ".";
            template.m_Thumbnail = template.m_TypeIcon = template.m_Icon = s_Blank;
            template.m_Matter = matter;
            template.m_PlaceSounds = sounds;
            template.m_PlaceParticles = particles;
            template.m_VoxelGrid = new PELDETEC.RoomVoxelArray(size.x, size.y, size.z);
            // Every cell of the size box becomes a Normal voxel, for example 1 x 2 x 1 gives
            // voxels [0,0,0] and [0,1,0].
            ForCells(size, (x, y, z) => template.m_VoxelGrid[x, y, z] = new RoomVoxel { m_Type = RoomVoxel.VoxelType.Normal });
            // Passing null for prefabs skips the model, as Ground does.
            if (prefabs != null) template.m_ModelPrefab = Model("Model " + title, prefabs, Vector3.zero, size);
            return template;
        }

        /// <summary>A demand display with its frame, icon and amount.</summary>
        static void Demand(InhabitantType type, Transform canvas, Vector2 position)
        {
            // The display has the framed icon 35 pixels left of its centre and the amount 20
            // pixels right, with the icon nested inside the frame.
            DemandDisplay display = Ui("DemandDisplay " + type.name, canvas, position, new Vector2(120, 40)).AddComponent<DemandDisplay>();
            display.m_DemandType = type;
            display.m_IconFrame = Ui(type.name + " Frame", display.transform, new Vector2(-35, 0), new Vector2(36, 36)).AddComponent<RawImage>();
            display.m_Icon = Ui(type.name + " Icon", display.m_IconFrame.transform, Vector2.zero, new Vector2(30, 30)).AddComponent<RawImage>();
            display.m_DemandAmount = Tmp(type.name + " Demand", display.transform, new Vector2(20, 0), new Vector2(60, 30));
        }

        /// <summary>The speed, rotation and mode buttons: AdvancedButtons with a raised overlay.</summary>
        static void Speed(string name, string caption, TimeSystem.SpeedMode mode, Transform canvas, Vector2 position)
        {
            // Overlay is given the m_Difference value the component holds right after
            // AddComponent, so the raise matches the button's own setting.
            SpeedButton speed = Ui(name, canvas, position, new Vector2(50, 40)).AddComponent<SpeedButton>();
            speed.m_SpeedMode = mode;
            speed.m_Overlay = Overlay(speed.transform, caption, speed.m_Difference);
        }

        static void Rotation(string name, string caption, RotationArgs.Direction direction, Transform canvas, Vector2 position)
        {
            // The rotation button gets a fixed 4 pixel raise, and its overlay is not stored on the
            // component.
            CameraRotationButton rotation = Ui(name, canvas, position, new Vector2(50, 40)).AddComponent<CameraRotationButton>();
            rotation.m_Direction = direction;
            Overlay(rotation.transform, caption, 4);
        }

        static void Mode(string name, Game.GameMode mode, Transform canvas, Vector2 position)
        {
            GameModeToggle toggle = Ui(name, canvas, position, new Vector2(110, 50)).AddComponent<GameModeToggle>();
            // The toggle switches between Normal and the given mode. m_Difference is set before
            // Overlay reads it, so the overlay and the toggle agree on 4.
            toggle.m_ValueA = Game.GameMode.Normal;
            toggle.m_ValueB = mode;
            toggle.m_Difference = 4;
            toggle.m_Overlay = Overlay(toggle.transform, name, toggle.m_Difference).transform;
        }

        /// <summary>The raised face of a button, m_Difference above it, with a caption.</summary>
        static RawImage Overlay(Transform button, string caption, float difference)
        {
            // The cast needs a button made by Ui. The overlay copies the button's size and is
            // raised by difference, and its caption is a child of the overlay so the text moves
            // with it.
            Vector2 size = ((RectTransform)button).sizeDelta;
            RawImage overlay = Ui(button.name + " Overlay", button, new Vector2(0, difference), size).AddComponent<RawImage>();
            overlay.texture = s_Blank;
            Label(button.name + " Caption", overlay.transform, Vector2.zero, size, caption);
            return overlay;
        }

        /// <summary>The RoomTemplateSelector prefab of the selection bar: shadow, overlay, icon.</summary>
        static GameObject TemplateButton(Transform prefabs)
        {
            // The prefab sits under the prefab holder and stays inactive, so only SelectionBar's
            // clones run. The icon is a child of the overlay so it rises with it.
            GameObject button = Ui("Template Button", prefabs, Vector2.zero, new Vector2(80, 60));
            button.AddComponent<RawImage>().texture = s_Blank;
            RoomTemplateSelector selector = button.AddComponent<RoomTemplateSelector>();
            selector.m_Overlay = Ui("Template Button Overlay", button.transform, new Vector2(0, selector.m_Difference), new Vector2(80, 60)).AddComponent<RawImage>();
            selector.m_Icon = Ui("Template Button Icon", selector.m_Overlay.transform, Vector2.zero, new Vector2(40, 40)).AddComponent<RawImage>();
            return button;
        }
        #endregion

        #region Scene 1: the legacy game
        /// <summary>
        /// The build order follows BuildGame: art first, then everything under the inactive root,
        /// and activation at the end.
        /// </summary>
        public static void BuildLegacy()
        {
            Transform root = Holder("Legacy Scene"), prefabs = Holder("Legacy Prefabs");
            NewArt();
            Legacy.CameraController rig = CameraRig(root, new Vector3(0, 1, 0), new Vector3(0, 10, -12));

            // The grid: 8 x 10 x 8 unit cells from (-4, 0, -4); floor 0 is the ground.
            Legacy.RoomGrid grid = Obj("RoomGrid", root, new Vector3(-4, 0, -4)).AddComponent<Legacy.RoomGrid>();
            grid.m_Size = new Vector3Int(8, 10, 8);
            grid.m_HighlightMaterial = NewMaterial();
            Model("Ground", root, new Vector3(-4, 0, -4), new Vector3Int(8, 1, 8));

            // The room prefabs.
            Legacy.Room dorm = LegacyRoom("Dorm", new Vector3Int(1, 1, 1), 20, 8, prefabs);
            dorm.m_NeedDemand = true;
            dorm.m_DemandKind = Legacy.Demand.Kind.Student;
            dorm.m_SpreadedEffects = new[] { new Legacy.SpreadingEffect { m_Effect = Legacy.Effect.Students, m_Radius = 1 } };
            dorm.m_RequiredEffect = new[] { new Legacy.RoomRequirement { m_Effect = Legacy.Effect.Park, m_RequirementState = Legacy.RoomRequirement.RequirementState.Optional, m_ExtraIncome = 3, m_Radius = 1 } };
            // The park costs 1 per payout (income -1) and spreads Park within radius 2. The 1 x 2
            // x 1 gym spreads Fitness and requires Students within radius 1.
            Legacy.Room park = LegacyRoom("Park", new Vector3Int(1, 1, 1), 10, -1, prefabs);
            park.m_SpreadedEffects = new[] { new Legacy.SpreadingEffect { m_Effect = Legacy.Effect.Park, m_Radius = 2 } };
            Legacy.Room gym = LegacyRoom("Gym", new Vector3Int(1, 2, 1), 30, 6, prefabs);
            gym.m_SpreadedEffects = new[] { new Legacy.SpreadingEffect { m_Effect = Legacy.Effect.Fitness, m_Radius = 1 } };
            gym.m_RequiredEffect = new[] { new Legacy.RoomRequirement { m_Effect = Legacy.Effect.Students, m_Radius = 1 } };

            Transform canvas = Canvas(root);
            Legacy.GameController controller = Obj("GameController", root, Vector3.zero).AddComponent<Legacy.GameController>();
            controller.m_Grid = grid;
            controller.m_Money = 100;
            controller.m_SecondsForMonths = 10;
            // The controller gets the same Standard shader used for every material here.
            controller.m_RoomShader = Shader.Find("Standard");
            controller.m_CrashParticles = Particles("Crash Particles", prefabs);
            controller.m_CrashSounds = Sounds("Crash Sounds");
            // 4410 mono samples at 44100 Hz make a clip one tenth of a second long.
            controller.m_MoneyClip = AudioClip.Create("blank", 4410, 1, 44100, false);
            controller.m_Canvas = canvas.GetComponent<Canvas>();
            // The canvas renders in camera space through the rig's camera. GetComponentsInChildren
            // is passed true because the root is still inactive, and index 0 is the only Camera
            // under the rig.
            controller.m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;
            controller.m_Canvas.worldCamera = rig.GetComponentsInChildren<Camera>(true)[0];
            // The message prefab gets a Text and a FlyMessage at speed 40 and stays inactive under
            // the prefab holder until cloned.
            GameObject message = Ui("Message", prefabs, Vector2.zero, new Vector2(200, 30));
            message.AddComponent<Text>();
            message.AddComponent<Legacy.FlyMessage>().m_Speed = 40;
            controller.m_MessagePrefab = message;

            // The bottom row: build buttons, effect overlays, rotation; the gym is locked until
            // bought (RoomUnlock), and its TimeLock relocks it when the bought months run out.
            Legacy.Room[] rooms = { dorm, park, gym };
            var buildButtons = new Button[rooms.Length];
            for (int i = 0; i < rooms.Length; i++)
            {
                // The prefab is copied into a local inside the loop so each lambda keeps its own
                // room. A lambda reading i would see 3 after the loop and index past the array.
                GameObject prefab = rooms[i].gameObject;
                // The caption joins name and cost, for example "Dorm 20€".
                buildButtons[i] = Button("Build " + rooms[i].m_RoomName, rooms[i].m_RoomName + " " + rooms[i].m_Cost + "€", canvas, new Vector2(80 + 130 * i, 40), new Vector2(120, 50), () => controller.SetDraggedRoom(prefab));
            }
            // Index 2 is the gym, whose build button starts disabled until the unlock is bought.
            buildButtons[2].interactable = false;
            Text lockText = Label("Gym Lock", canvas, new Vector2(340, 80), new Vector2(120, 24), "");
            Legacy.TimeLock timeLock = lockText.gameObject.AddComponent<Legacy.TimeLock>();
            timeLock.m_Controller = controller;
            // An empty array is given rather than null, because the lock only has buttons to
            // disable.
            timeLock.m_Disabled = new MonoBehaviour[0];
            timeLock.m_DisabledButtons = new[] { buildButtons[2] };
            lockText.gameObject.AddComponent<Legacy.TimeLockDisplay>().m_Lock = timeLock;
            Legacy.RoomUnlock unlock = Obj("Gym Unlocker", root, Vector3.zero).AddComponent<Legacy.RoomUnlock>();
            unlock.m_Controller = controller;
            unlock.m_Price = 40;
            // Buying costs 40 and grants m_Time 1, and the unlock holds the gym's TimeLock in
            // m_Locks.
            unlock.m_Time = 1;
            unlock.m_Locks = new[] { timeLock };
            Button("Unlock Gym", "Unlock 40€", canvas, new Vector2(340, 115), new Vector2(120, 36), unlock.Unlock);
            Legacy.Effect[] effects = { Legacy.Effect.Students, Legacy.Effect.Park, Legacy.Effect.Fitness };
            for (int i = 0; i < effects.Length; i++)
            {
                // The button is made with no listener because the toggle does not exist yet.
                // Pressed is wired once the toggle is on the same object.
                Button button = Button("Show " + effects[i], effects[i].ToString(), canvas, new Vector2(500 + 120 * i, 40), new Vector2(110, 40), null);
                Legacy.SpreadingEnumToggle toggle = button.gameObject.AddComponent<Legacy.SpreadingEnumToggle>();
                toggle.m_Grid = grid;
                toggle.m_Effect = effects[i];
                toggle.m_ActiveColor = Color.green;
                button.onClick.AddListener(toggle.Pressed);
            }
            // The rotation buttons call the rig's RotateLeft and RotateRight directly.
            Button("Rotate Left", "<", canvas, new Vector2(1060, 40), new Vector2(100, 50), rig.RotateLeft);
            Button("Rotate Right", ">", canvas, new Vector2(1170, 40), new Vector2(100, 50), rig.RotateRight);

            // The detail view is built last in the row of widgets and handed to the controller; it
            // is made inactive inside DetailView.
            controller.m_DetailView = DetailView(canvas, controller);

            // The minimap: two packs of five floors.
            Legacy.MiniMapSystem miniMap = Ui("MiniMap", canvas, new Vector2(1230, 150), new Vector2(60, 450), new Vector2(0.5f, 0)).AddComponent<Legacy.MiniMapSystem>();
            miniMap.m_Grid = grid;
            // A pack size of 5 over the 10 floors of the grid gives the two packs named in the
            // comment above.
            miniMap.m_PackSize = 5;
            Legacy.FloorPack pack = FloorButton<Legacy.FloorPack>("FloorPack", prefabs, new Vector2(60, 40));
            pack.m_Normal = pack.m_Active = s_Blank;
            pack.m_FloorNumber = Caption(pack);
            pack.GetComponent<Button>().onClick.AddListener(pack.Open);
            miniMap.m_FloorPackPrefab = pack.gameObject;
            Legacy.Floor floor = FloorButton<Legacy.Floor>("Floor", prefabs, new Vector2(50, 36));
            floor.m_Normal = floor.m_Active = floor.m_Disabled = s_Blank;
            floor.m_FloorNumber = Caption(floor);
            floor.GetComponent<Button>().onClick.AddListener(floor.Activate);
            miniMap.m_FloorPrefab = floor.gameObject;

            root.gameObject.SetActive(true);
        }

        /// <summary>A room prefab: the room on its origin corner, a model child, size cells of voxels.</summary>
        static Legacy.Room LegacyRoom(string name, Vector3Int size, int cost, int income, Transform prefabs)
        {
            // The room sits at the prefab holder's origin, and its model child is placed from the
            // same corner so the voxels and the mesh line up.
            Legacy.Room room = Obj(name, prefabs, Vector3.zero).AddComponent<Legacy.Room>();
            room.m_RoomName = name;
            room.m_Description = "A " + name.ToLower() + ".";
            room.m_Thumbnail = s_Blank;
            room.m_Cost = cost;
            room.m_Income = income;
            room.m_VoxelGrid = new Legacy.RoomVoxelArray(size.x, size.y, size.z);
            ForCells(size, (x, y, z) => room.m_VoxelGrid[x, y, z] = new Legacy.RoomVoxel { type = Legacy.RoomVoxel.VoxelType.Normal });
            Model(name + " Model", room.transform, Vector3.zero, size);
            return room;
        }

        /// <summary>The detail panel, closed at start: texts, images, quality bar, two condition slots.</summary>
        static Legacy.DetailView DetailView(Transform canvas, Legacy.GameController controller)
        {
            // The panel is 340 x 340 with its centre at (200, 420). Its children are placed from
            // that centre, for example the close button 145 right and 150 up, in the top-right
            // corner.
            Legacy.DetailView view = Ui("DetailView", canvas, new Vector2(200, 420), new Vector2(340, 340)).AddComponent<Legacy.DetailView>();
            Transform panel = view.transform;
            view.gameObject.AddComponent<RawImage>().texture = s_Blank;
            view.m_Controller = controller;
            view.m_Title = Label("Detail Title", panel, new Vector2(0, 150), new Vector2(240, 30), "");
            Button("Detail Close", "X", panel, new Vector2(145, 150), new Vector2(40, 30), view.Close);
            view.m_Description = Label("Detail Description", panel, new Vector2(0, 120), new Vector2(320, 24), "");
            view.m_Thumbnail = Ui("Detail Thumbnail", panel, new Vector2(-135, 80), new Vector2(40, 40)).AddComponent<RawImage>();
            view.m_Type = Ui("Detail Type", panel, new Vector2(-90, 80), new Vector2(40, 40)).AddComponent<RawImage>();
            view.m_Income = Label("Detail Income", panel, new Vector2(40, 80), new Vector2(200, 30), "");
            view.m_Quality = Ui("Detail Quality", panel, new Vector2(0, 45), new Vector2(320, 12)).AddComponent<RawImage>();
            view.m_Quality.texture = s_Blank;
            view.m_QualityToBadColor = new Gradient();
            // The gradient runs red at 0 to green at 1, fully opaque throughout.
            view.m_QualityToBadColor.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) },
                                            new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
            view.m_Inhabited = Label("Detail Inhabited", panel, new Vector2(0, 20), new Vector2(320, 24), "");
            Text conditionsTitle = Label("Detail Conditions", panel, new Vector2(0, -5), new Vector2(320, 20), "Conditions");
            view.m_ConditionsView = conditionsTitle.gameObject.AddComponent<Legacy.ConditionsView>();
            // The slots sit 50 pixels below the conditions title, and the two rows at y 17 and -17
            // fit the 70 pixel slot height with 34 pixels between their centres.
            Transform slots = Ui("Detail Condition Slots", conditionsTitle.transform, new Vector2(0, -50), new Vector2(320, 70)).transform;
            view.m_ConditionsView.m_Conditions = new[] { Condition("Condition 1", slots, 17), Condition("Condition 2", slots, -17) };
            // m_RepairText is the caption Text of the repair button that Button creates, found
            // through Caption.
            view.m_RepairText = Caption(Button("Detail Repair", "Repair", panel, new Vector2(0, -130), new Vector2(200, 36), view.RepairRoom));
            // The view is switched off while the root is still inactive, so it stays closed when
            // the root is activated.
            view.gameObject.SetActive(false);
            return view;
        }

        static Legacy.ConditionView Condition(string name, Transform slots, float y)
        {
            Legacy.ConditionView condition = Ui(name, slots, new Vector2(0, y), new Vector2(320, 30)).AddComponent<Legacy.ConditionView>();
            Transform row = condition.transform;
            // Each condition row runs left to right: state at -120, type image at -70, name at 0,
            // fulfilled mark at 70 and modifier at 125.
            condition.m_RequirementState = Label(name + " State", row, new Vector2(-120, 0), new Vector2(70, 26), "");
            condition.m_TypeImage = Ui(name + " Type", row, new Vector2(-70, 0), new Vector2(24, 24)).AddComponent<RawImage>();
            condition.m_TypeName = Label(name + " Name", row, new Vector2(0, 0), new Vector2(100, 26), "");
            condition.m_Fullfilled = Ui(name + " Fulfilled", row, new Vector2(70, 0), new Vector2(24, 24)).AddComponent<RawImage>();
            condition.m_Fullfilled.texture = s_Blank;
            condition.m_Mod = Label(name + " Mod", row, new Vector2(125, 0), new Vector2(60, 26), "");
            return condition;
        }
        #endregion

        #region Shared pieces
        /// <summary>An inactive top-level object: a scene root (activated when built) or a prefab holder.</summary>
        static Transform Holder(string name)
        {
            GameObject holder = new GameObject(name);
            // The holder is deactivated before any child is added, so no child component wakes
            // until the holder or its root is activated.
            holder.SetActive(false);
            return holder.transform;
        }

        static void NewArt()
        {
            // Each build makes a new blank and material, so a reloaded scene does not reuse
            // objects from the previous load.
            s_Blank = Blank("blank");
            s_Material = NewMaterial();
        }

        /// <summary>A blank texture, named so `screen` tells the icons apart.</summary>
        static Texture2D Blank(string name)
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.name = name;
            return texture;
        }

        static Material NewMaterial() { return new Material(Shader.Find("Standard")); }

        static T Asset<T>(string name) where T : ScriptableObject
        {
            // The name is set at creation, and `screen` and texture names are how these assets are
            // told apart.
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        static SoundPackage Sounds(string name)
        {
            SoundPackage sounds = Asset<SoundPackage>(name);
            // One short blank clip is the only sound in each package.
            sounds.sounds = new[] { AudioClip.Create("blank", 4410, 1, 44100, false) };
            return sounds;
        }

        /// <summary>A particle prefab that removes itself after a second (the stand-in has no ParticleSystem).</summary>
        static GameObject Particles(string name, Transform prefabs)
        {
            GameObject particles = Obj(name, prefabs, Vector3.zero);
            // SelfDestruction with m_Lifetime 1 removes each spawned particle object after one
            // second.
            particles.AddComponent<Legacy.SelfDestruction>().m_Lifetime = 1;
            return particles;
        }

        /// <summary>
        /// The loops run x outermost and z innermost, and a zero size on any axis makes no calls.
        /// </summary>
        static void ForCells(Vector3Int size, System.Action<int, int, int> action)
        {
            for (int x = 0; x < size.x; x++)
                for (int y = 0; y < size.y; y++)
                    for (int z = 0; z < size.z; z++)
                        action(x, y, z);
        }

        /// <summary>A model at its origin corner: a MeshRenderer child filling size cells.</summary>
        static GameObject Model(string name, Transform parent, Vector3 position, Vector3Int size)
        {
            GameObject model = Obj(name, parent, position);
            // The mesh child sits at half the size and is scaled by the size, so the model's own
            // origin is its corner. For 1 x 2 x 1 the child sits at (0.5, 1, 0.5) with scale (1,
            // 2, 1).
            GameObject mesh = Obj(name + " Mesh", model.transform, (Vector3)size * 0.5f);
            mesh.transform.localScale = size;
            mesh.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            mesh.AddComponent<MeshRenderer>().sharedMaterial = s_Material;
            return model;
        }

        /// <summary>The rig CameraController turns and lifts, with the main camera looking down on it.</summary>
        static Legacy.CameraController CameraRig(Transform root, Vector3 position, Vector3 cameraOffset)
        {
            GameObject rig = Obj("CameraRig", root, position);
            GameObject camera = Obj("Main Camera", rig.transform, cameraOffset);
            camera.AddComponent<Camera>();
            // The camera is aimed at the rig's world position once, right after it is placed at
            // its offset.
            camera.transform.LookAt(rig.transform.position);
            return rig.AddComponent<Legacy.CameraController>();
        }

        static Transform Canvas(Transform root)
        {
            // The canvas is screen-sized with a bottom-left pivot at the root origin, so local
            // positions of its children are screen pixels from the bottom-left corner.
            GameObject canvas = Ui("Canvas", root, Vector2.zero, new Vector2(Screen.width, Screen.height), Vector2.zero);
            canvas.AddComponent<Canvas>();
            return canvas.transform;
        }

        /// <summary>A FloorPack or Floor prefab: RawImage, Button, the component, and a number Text child.</summary>
        static T FloorButton<T>(string name, Transform prefabs, Vector2 size) where T : MonoBehaviour
        {
            // The pivot is the bottom centre, so the number label raised by half the height ends
            // up centred on the button.
            GameObject button = Ui(name, prefabs, Vector2.zero, size, new Vector2(0.5f, 0));
            button.AddComponent<RawImage>();
            button.AddComponent<Button>();
            Label(name + " Number", button.transform, new Vector2(0, size.y / 2), size, "");
            return button.AddComponent<T>();
        }

        static GameObject Obj(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            // Parenting with false keeps local values, and localPosition is set afterward, so the
            // position given is always relative to the parent.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>A UI object: position is local to the parent (screen pixels under the canvas).</summary>
        static GameObject Ui(string name, Transform parent, Vector2 position, Vector2 size, Vector2? pivot = null)
        {
            GameObject go = Obj(name, parent, position);
            // The RectTransform is added after the local position is set, and the size and pivot
            // come next. The pivot defaults to the centre, so positions name the object's middle.
            RectTransform rect = go.AddComponent<RectTransform>();
            rect.sizeDelta = size;
            rect.pivot = pivot ?? new Vector2(0.5f, 0.5f);
            return go;
        }

        static Text Label(string name, Transform parent, Vector2 position, Vector2 size, string text)
        {
            Text label = Ui(name, parent, position, size).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static TextMeshProUGUI Tmp(string name, Transform parent, Vector2 position, Vector2 size)
        {
            return Ui(name, parent, position, size).AddComponent<TextMeshProUGUI>();
        }

        /// <summary>A Button with a caption; onClick (if any) is added as a listener.</summary>
        static Button Button(string name, string caption, Transform parent, Vector2 position, Vector2 size, UnityAction onClick)
        {
            GameObject go = Ui(name, parent, position, size);
            go.AddComponent<RawImage>().texture = s_Blank;
            Button button = go.AddComponent<Button>();
            // A null onClick is allowed for buttons whose listener is added later, as the effect
            // toggles do.
            if (onClick != null) button.onClick.AddListener(onClick);
            Label(name + " Caption", go.transform, Vector2.zero, size, caption);
            return button;
        }

        /// <summary>The caption Text of a button built here (found while the scene is still inactive).</summary>
        static Text Caption(Component button) { return button.GetComponentsInChildren<Text>(true)[0]; }

        static T Named<T>(Transform root) where T : Component
        {
            // Each system object is named after its class, so it can be found by that name, for
            // example "MoneySystem".
            return Obj(typeof(T).Name, root, Vector3.zero).AddComponent<T>();
        }
        #endregion
    }
}
