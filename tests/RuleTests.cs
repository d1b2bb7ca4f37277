/*
 * Tests the effect and room rules with xUnit. Senders spread an effect's bit over an IntArray in a
 * shape set by their method. Receivers count those bits around a cell and judge the count, and
 * rooms turn the results into income. The helpers Sent and Field build a fresh array for each call
 * and Count tallies bits, so the two effects A and B are the only state the tests share. The last
 * tests cover the legacy demand counters and the legacy room's renting, income and wear.
 */
using PELDETEC;
using UnityEngine;
using Xunit;
using static PELDETEC.EffectReciever;
using static PELDETEC.EffectSender;
using LRoom = Legacy.Room;
using LDemand = Legacy.Demand;
using LRequirement = Legacy.RoomRequirement;
using Effect = PELDETEC.Effect;
using Room = PELDETEC.Room;

namespace Game.Tests
{
    public class RuleTests
    {
        // Effects take a bit each for the whole run, so the class shares two.
        static readonly Effect A = ScriptableObject.CreateInstance<Effect>();
        static readonly Effect B = ScriptableObject.CreateInstance<Effect>();

        /// <summary>
        /// Visits every cell of the array and counts those whose bit set holds the effect, whatever
        /// else is combined there.
        /// </summary>
        static int Count(IntArray array, Effect effect)
        {
            int n = 0;
            for (int x = 0; x < array.LengthX; x++)
                for (int y = 0; y < array.LengthY; y++)
                    for (int z = 0; z < array.LengthZ; z++)
                        if (Effects.Contains(array[x, y, z], effect)) n++;
            return n;
        }

        /// <summary>
        /// Builds a 7×7×7 array unless one is passed in, so a second call can layer another effect
        /// onto the same cells. The radius is fixed at 1 and the effect defaults to A.
        /// </summary>
        static IntArray Sent(SpreadMethod method, Vector3Int at, Effect effect = null, IntArray array = null)
        {
            array ??= new IntArray(7, 7, 7);
            new EffectSender { m_Effect = effect ?? A, m_SpreadMethod = method, m_Radius = 1 }.SendEffect(at, array);
            return array;
        }

        [Theory]
        [InlineData(SpreadMethod.Flat, 4)]
        [InlineData(SpreadMethod.FlatRadial, 3)]
        [InlineData(SpreadMethod.Radial, 4)]
        [InlineData(SpreadMethod.Square, 8)]
        [InlineData(SpreadMethod.Vertical, 2)]
        public void SendEffect_FillsItsShapeAndClipsAtTheCorner(SpreadMethod method, int atCorner)
        {
            // Sending from the centre (3,3,3) keeps the radius-1 shape clear of every edge, so
            // each cell can be checked against the exact formula below.
            IntArray array = Sent(method, new Vector3Int(3, 3, 3));

            for (int x = 0; x < 7; x++)
                for (int y = 0; y < 7; y++)
                    for (int z = 0; z < 7; z++)
                    {
                        int dx = System.Math.Abs(x - 3), dy = System.Math.Abs(y - 3), dz = System.Math.Abs(z - 3);
                        // Every shape stays inside the 3×3×3 cube around the centre; the switch
                        // then narrows it per method, with Vertical taking the default arm.
                        bool near = dx <= 1 && dy <= 1 && dz <= 1;
                        bool expected = near && method switch
                        {
                            SpreadMethod.Flat => dy == 0,
                            SpreadMethod.FlatRadial => dy == 0 && dx + dz <= 1,
                            SpreadMethod.Radial => dx + dy + dz <= 1,
                            SpreadMethod.Square => true,
                            _ => dx == 0 && dz == 0,
                        };
                        Assert.True(expected == Effects.Contains(array[x, y, z], A), $"{method} at {x},{y},{z}");
                    }
            // From the origin only non-negative offsets survive. Flat keeps the 2×2 cells at y=0
            // (4), FlatRadial keeps the origin and its x and z neighbours (3), Radial adds the y
            // neighbour (4), Square keeps 2×2×2 (8) and Vertical keeps the origin and the cell
            // above it (2).
            Assert.Equal(atCorner, Count(Sent(method, Vector3Int.zero), A));
        }

        [Fact]
        public void SendEffect_TwoEffectsCombineInOneCell()
        {
            // B spreads Flat over the 9 cells of the y=3 plane, and A then goes Vertical over 3
            // cells along y. Only the centre gets both bits, which shows a second send adds its
            // bit instead of overwriting the cell.
            IntArray array = Sent(SpreadMethod.Flat, new Vector3Int(3, 3, 3), B);
            Sent(SpreadMethod.Vertical, new Vector3Int(3, 3, 3), A, array);

            Assert.True(Effects.Contains(array[3, 3, 3], A) && Effects.Contains(array[3, 3, 3], B));
            Assert.False(Effects.Contains(array[3, 4, 3], B));
            Assert.False(Effects.Contains(array[4, 3, 3], A));
            Assert.Equal(3, Count(array, A));
            Assert.Equal(9, Count(array, B));
        }

        // A at the centre (3,3,3), a plus neighbour, a diagonal, two above, and cells out of reach.
        static IntArray Field()
        {
            IntArray array = new IntArray(7, 7, 7);
            // (4,3,4) is two x-plus-z steps from the centre and (5,3,4) is three, so radius 2
            // separates them. The cells at y=5 and y=6 stand directly above the centre.
            foreach (var c in new[] { (3, 3, 3), (4, 3, 3), (4, 3, 4), (5, 3, 4), (3, 5, 3), (3, 6, 3) })
                array[c.Item1, c.Item2, c.Item3] = Effects.Convert(A);
            return array;
        }

        static bool Check(EffectReciever reciever, int x, int token, ref int last, bool fullfilled)
        {
            // Each call gets a fresh Field and an empty RoomArray, so only the token, last and
            // fullfilled values carry over between calls.
            reciever.RecieveEffect(new Vector3Int(x, 3, 3), new RoomArray(7, 7, 7), Field(), token, ref last, ref fullfilled);
            return fullfilled;
        }

        [Theory]
        [InlineData(CheckMethod.Point, CheckType.Exactly, 1, 3, true)]
        [InlineData(CheckMethod.FlatRadial, CheckType.Exactly, 3, 3, true)]
        [InlineData(CheckMethod.Above, CheckType.Exactly, 2, 3, true)]
        [InlineData(CheckMethod.FlatRadial, CheckType.Min, 3, 3, true)]
        [InlineData(CheckMethod.Point, CheckType.Max, 2, 3, true)]
        [InlineData(CheckMethod.Point, CheckType.Only, 1, 0, false)]
        public void RecieveEffect_CountsByMethodAndJudgesByType(CheckMethod method, CheckType type, int amount, int x, bool expected)
        {
            var reciever = new EffectReciever { m_Effect = A, m_CheckMethod = method, m_Radius = 2, m_CheckType = type, m_Amount = amount };
            int last = 0;

            Assert.Equal(expected, Check(reciever, x, 1, ref last, false));
        }

        [Fact]
        public void RecieveEffect_NewTokenResetsSameTokenSkips()
        {
            var reciever = new EffectReciever { m_Effect = A, m_CheckMethod = CheckMethod.Point };
            int last = 0;

            // Token 1 differs from last (0), so the cell is evaluated, found holding A, and last
            // takes the token.
            Assert.True(Check(reciever, 3, 1, ref last, false));
            Assert.Equal(1, last);
            // The same token skips evaluation, so fullfilled stays true even though (0,3,3) is
            // empty.
            Assert.True(Check(reciever, 0, 1, ref last, true));
            // A new token resets the result and re-evaluates the empty cell, so the answer turns
            // false.
            Assert.False(Check(reciever, 0, 2, ref last, true));
            Assert.Equal(2, last);
        }

        [Fact]
        public void Income_FollowsTheCacheAndWantedValue()
        {
            var optional = new EffectReciever { m_RequirementState = RequirementState.Optional, m_WantedValue = false };
            var must = new EffectReciever { m_RequirementState = RequirementState.Must };
            bool? cache = null, none = null;
            bool fullfilled = false;

            // The Optional receiver with wanted value false moves the null cache to true. The Must
            // receiver then moves it to false.
            optional.UpdateCache(ref cache, ref fullfilled);
            Assert.True(cache);

            must.UpdateCache(ref cache, ref fullfilled);
            Assert.False(cache);
            // With a null cache, ValidateIncome returns 0 for the Must receiver instead of the 10
            // offered.
            Assert.Equal(0, must.ValidateIncome(10, ref none));
        }

        [Theory]
        [InlineData(RequirementState.Must, true, 1, -3)]
        [InlineData(RequirementState.Must, false, 0, -3)]
        [InlineData(RequirementState.Must, true, 0, 10)]
        [InlineData(RequirementState.Optional, true, 0, 15)]
        public void Room_GetIncome(RequirementState state, bool sent, int inhabitants, int expected)
        {
            var template = ScriptableObject.CreateInstance<RoomTemplate>();
            template.m_Income = 10;
            template.m_IdleCost = 3;
            template.m_InhabitantAmount = inhabitants;
            // A template with no inhabitants gets no inhabitant type.
            template.m_InhabitantType = inhabitants > 0 ? ScriptableObject.CreateInstance<InhabitantType>() : null;
            template.m_RecievedEffects = new[] { new EffectReciever { m_Effect = A, m_RequirementState = state, m_ExtraIncome = 5 } };
            Room room = new GameObject("room").AddComponent<Room>();
            room.m_Template = template;
            room.Initialize();
            IntArray effects = new IntArray(3, 3, 3);
            // A Flat send from (0,1,1) with radius 1 covers x 0..1 on the y=1 plane, which
            // includes the room's cell (1,1,1).
            if (sent) Sent(SpreadMethod.Flat, new Vector3Int(0, 1, 1), A, effects);

            room.RecieveEffects(new Vector3Int(1, 1, 1), new RoomArray(3, 3, 3), effects, 1);
            room.UpdateCache();

            // The rows expect the idle cost of -3 when an inhabitant is required, or when a Must
            // effect is absent. They expect the income of 10 when the effect arrives, and 10+5=15
            // when an Optional effect adds its extra income.
            Assert.Equal(expected, room.GetIncome());
        }

        [Fact]
        public void LegacyDemand_PopStopsAtZeroSubGoesBelow()
        {
            var demand = new LDemand();
            // The keys are checked in order Student, Single, Family.
            Assert.Equal(new[] { LDemand.Kind.Student, LDemand.Kind.Single, LDemand.Kind.Family }, demand.m_Demands.Keys);
            demand.AddDemand(LDemand.Kind.Student, 1);

            Assert.True(demand.PopDemand(LDemand.Kind.Student));
            // Pop succeeds once on a count of 1 and then fails at 0 without going lower.
            Assert.False(demand.PopDemand(LDemand.Kind.Student));
            Assert.Equal(0, demand.GetDemand(LDemand.Kind.Student));
            // Sub lowers the count below zero, and Pop neither succeeds nor changes a negative
            // count.
            demand.SubDemand(LDemand.Kind.Single, 2);
            Assert.Equal(-2, demand.GetDemand(LDemand.Kind.Single));
            Assert.False(demand.PopDemand(LDemand.Kind.Single));
            Assert.Equal(-2, demand.GetDemand(LDemand.Kind.Single));
        }

        static LRoom LegacyRoom(params LRequirement[] requirements)
        {
            LRoom room = new GameObject("legacy room").AddComponent<LRoom>();
            room.m_Income = 10;
            room.m_RequiredEffect = requirements;
            return room;
        }

        [Fact]
        public void LegacyRoom_EarnsOnlyOnceRentedFromItsKind()
        {
            LRoom room = LegacyRoom();
            room.m_NeedDemand = true;
            room.m_DemandKind = LDemand.Kind.Single;
            var demand = new LDemand();
            demand.AddDemand(LDemand.Kind.Student, 1);

            // Only Student demand exists but the room needs Single, so renting fails and leaves
            // the Student count at 1.
            room.RentRoom(demand);
            Assert.False(room.m_Inhabited);
            Assert.Equal(0, room.GetIncome());
            Assert.Equal(1, demand.GetDemand(LDemand.Kind.Student));

            demand.AddDemand(LDemand.Kind.Single, 2);
            room.RentRoom(demand);
            // The second rent takes no more demand, so of the 2 Single only one is used.
            room.RentRoom(demand);
            Assert.True(room.m_Inhabited);
            Assert.Equal(1, demand.GetDemand(LDemand.Kind.Single));
            Assert.Equal(10, room.GetIncome());
        }

        [Theory]
        [InlineData(LRequirement.RequirementState.Must, false, true, 0)]
        [InlineData(LRequirement.RequirementState.Must, true, true, 10)]
        [InlineData(LRequirement.RequirementState.Optional, true, true, 15)]
        public void LegacyRoom_GetIncomeByRequirement(LRequirement.RequirementState state, bool present, bool wanted, int expected)
        {
            LRoom room = LegacyRoom(new LRequirement { m_RequirementState = state, m_EffectPresent = present, m_WantedValue = wanted, m_ExtraIncome = 5 });

            Assert.Equal(expected, room.GetIncome());
        }

        [Fact]
        public void LegacyRoom_WearOutStopsAtZero()
        {
            LRoom room = LegacyRoom();
            room.m_Quality = 7;
            room.m_WearPerMonth = 5;

            room.WearOut();
            Assert.Equal(2, room.m_Quality);
            // Quality goes 7-5=2 and then stops at 0 instead of reaching -3.
            room.WearOut();
            Assert.Equal(0, room.m_Quality);
        }
    }
}
