namespace PELDETEC
{
    using UnityEngine;
    using Legacy;

    /// <summary>
    /// Shared static events; each one is null until something is assigned to it.
    /// </summary>
    public static class GridEvents
    {
        // Event-Listener for buying room templates
        public static GridEvent<PackageUnlockedArgs> PackageUnlocked;
        // Event-Listener for the selection of a template in the pool
        public static GridEvent<TemplateSelectedArgs> TemplateSelected;
        // Event-Listener for rotating the object while placing
        public static GridEvent<RotationArgs> RoomRotated;
        // Event-Listener for canceling the placement process
        public static GridEvent RoomPlacementCanceled;
        // Event-Listener for approving the room placement
        public static GridEvent RoomPlacementApproved;
        // Event-Listener when a room is placed on the grid
        public static GridEvent<RoomPlacedArgs> RoomPlaced;
        // Event-Listener when a room is selected
        public static GridEvent<RoomSelectedArgs> RoomSelected;
        // Event-Listener when the camera has rotated around y
        public static GridEvent<RotationArgs> CameraRotated;
        // Event-Listener when changing the floor up or down
        public static GridEvent<FloorChangeArgs> FloorChange;
        // Event-Listener when changing the floorpack
        public static GridEvent<FloorPackArgs> FloorPackChange;
        // Event-Listener when a history entry is added
        public static GridEvent<HistoryEntryArgs> HistoryEntryAdded;
        // Event-Listener when a demand is changed
        public static GridEvent<DemandArgs> DemandChanged;
        // Event-Listener when a time change occurs
        public static GridEvent<DateArgs> DayChanged;
        /// <summary>
        /// Month and year changes use the same DateArgs as DayChanged.
        /// </summary>
        public static GridEvent<DateArgs> MonthChanged;
        public static GridEvent<DateArgs> YearChanged;
        // Event-Listener when currency is changed
        public static GridEvent<CurrencyArgs> CurrencyChanged;
        // Event-Listener when game state is changed
        public static GridEvent<GameModeArgs> GameModeChanged;
        // Event-Listener when speed mode is changed
        public static GridEvent<SpeedModeArgs> SpeedModeChanged;
        // Event-Listener when grid has updated
        public static GridEvent GridUpdated;
    }
}
