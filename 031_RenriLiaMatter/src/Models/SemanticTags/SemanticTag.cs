/*
 * Defines byte-backed enums for semantic tags. SemanticTagNamespace holds namespace identifiers,
 * and each other enum holds the tag values of the namespace it is named after. Tag values restart
 * at 0x00 in every tag enum, so one byte means different things in different enums: 0x02 is Stop
 * in CommonClosureTag, Eastward in CompassDirectionTag and Solar in PowerSourceTag. A reader must
 * know the namespace before casting a tag byte. The types hold no state or logic, and any byte
 * casts into any of them without a check.
 */
namespace RenriLia.Matter.Models.SemanticTags;

/// <summary>
/// Identifiers are not contiguous: 0x00, 0x09, 0x0C and 0x14 through 0x40 have no member.
/// default(SemanticTagNamespace), and so any zero-initialized field of this type, holds 0, which
/// Enum.IsDefined reports as undefined and a switch over the members sends to its default case.
/// </summary>
public enum SemanticTagNamespace : byte
{
    CommonClosure = 0x01, // Opening, Closing, Stop
    CommonCompassDirection = 0x02, // North, East South, West
    CommonCompassLocation = 0x03,
    CommonDirection = 0x04, // Up, Down, Left, Right, Forward, Backward
    CommonLevel = 0x05, // Low, Medium, High
    CommonLocation = 0x06, // Indoor, Outdoor, Inside, Outside, Zone
    CommonNumber = 0x07,
    CommonPosition = 0x08, // Left, Right, Top, Bottom, Middle, Row, Column
    ElectricalMeasurement = 0x0A, // Dc, Ac, AcPhase1, AcPhase2
    CommodityTariffChronology = 0x0B, // Current, Previous, Upcoming
    CommodityTariffCommodity = 0x0D, // ElectricalEnergy
    Laundry = 0x0E, // Normal, LightDry, ExtraDry, NoDry
    PowerSource = 0x0F, // Grid, Solar, Battery, Ev
    CommonArea = 0x10, // BackDoor, Balcony, Den, Garage, Porch
    CommonLandmark = 0x11, // AirConditioner, BackDoor, CoatRack
    CommonRelativePosition = 0x12, // Under, NextTo, Around, On, Above
    CommodityTariffFlow = 0x13, // Import, Export

    /// <summary>
    /// This block starts at 0x41 instead of continuing from 0x13, so range checks on the numeric
    /// value see two separate runs, 0x01 to 0x13 and 0x41 to 0x48.
    /// </summary>
    Refrigerator = 0x41, // Refrigerator, Freezer
    RoomAirConditioner = 0x42, // Evaporator, Condenser
    Switches = 0x43, // Up, Down, Next, Previous, EnterOkSelect, Custom
    Closure = 0x44, // Covering, Window, Barrier, Cabinet, Gate, GarageDoor, Door
    ClosurePanel = 0x45, // Lift, Tilt, Sliding, Rotate
    ClosureCovering = 0x46, // Blind, Curtain, Awning, Shutter
    ClosureWindow = 0x47, // Roof, Facade
    ClosureCabinet = 0x48, // CabinetDoor, Drawer, Flap
}

public enum CommonClosureTag : byte
{
    Opening = 0x00,
    Closing = 0x01,
    Stop = 0x02
}

/// <summary>
/// Members run in compass order in steps of one up to 0x07, so the next direction clockwise is
/// (value + 1) % 8. For example, NorthWestward gives 7 + 1 = 8, and 8 % 8 = 0 gives Northward.
/// Bytes above 0x07 are undefined, and ToString returns their number.
/// </summary>
public enum CompassDirectionTag : byte
{
    Northward = 0x00,
    NorthEastward = 0x01,
    Eastward = 0x02,
    SouthEastward = 0x03,
    Southward = 0x04,
    SouthWestward = 0x05,
    Westward = 0x06,
    NorthWestward = 0x07
}

public enum DirectionTag : byte
{
    Upward = 0x00,
    Downward = 0x01,
    Leftward = 0x02,
    Rightward = 0x03,
    Forward = 0x04,
    Backward = 0x05
}

/// <summary>
/// Low, Medium and High rise with their values, so &lt; and &gt; on LevelTag compare levels
/// directly. default(LevelTag) is Low.
/// </summary>
public enum LevelTag : byte
{
    Low = 0x00,
    Medium = 0x01,
    High = 0x02
}

public enum LocationTag : byte
{
    Indoor = 0x00,
    Outdoor = 0x01,
    Inside = 0x02,
    Outside = 0x03,
    Zone = 0x04
}

public enum PositionTag : byte
{
    Left = 0x00,
    Right = 0x01,
    Top = 0x02,
    Bottom = 0x03,
    Middle = 0x04,
    Row = 0x05,
    Column = 0x06
}

public enum ElectricalMeasurementTag : byte
{
    DC = 0x00,
    AC = 0x01,
    ACPhase1 = 0x02,
    ACPhase2 = 0x03,
    ACPhase3 = 0x04
}

public enum CommodityTariffChronologyTag : byte
{
    Current = 0x00,
    Previous = 0x01,
    Upcoming = 0x02
}

public enum CommodityTariffCommodityTag : byte
{
    ElectricalEnergy = 0x00
}

public enum LaundryTag : byte
{
    Normal = 0x00,
    LightDry = 0x01,
    ExtraDry = 0x02,
    NoDry = 0x03
}

/// <summary>
/// Unlike the other tag enums, zero here is Unknown. An unset PowerSourceTag field therefore reads
/// as Unknown rather than as a real source such as Grid.
/// </summary>
public enum PowerSourceTag : byte
{
    Unknown = 0x00,
    Grid = 0x01,
    Solar = 0x02,
    Battery = 0x03,
    EV = 0x04
}

/// <summary>
/// Values are contiguous from 0x00 to 0x32 (51 members), so a byte is a defined LandmarkTag exactly
/// when it is at most 0x32.
/// </summary>
public enum LandmarkTag : byte
{
    AirConditioner = 0x00,
    AirPurifier = 0x01,
    BackDoor = 0x02,
    BarStool = 0x03,
    BathMat = 0x04,
    Bathtub = 0x05,
    Bed = 0x06,
    Bookshelf = 0x07,
    Chair = 0x08,
    ChristmasTree = 0x09,
    CoatRack = 0x0A,
    CoffeeTable = 0x0B,
    CookingRange = 0x0C,
    Couch = 0x0D,
    Countertop = 0x0E,
    Cradle = 0x0F,
    Crib = 0x10,
    Desk = 0x11,
    DiningTable = 0x12,
    Dishwasher = 0x13,
    Door = 0x14,
    Dresser = 0x15,
    LaundryDryer = 0x16,
    Fan = 0x17,
    Fireplace = 0x18,
    Freezer = 0x19,
    FrontDoor = 0x1A,
    HighChair = 0x1B,
    KitchenIsland = 0x1C,
    Lamp = 0x1D,
    LitterBox = 0x1E,
    Mirror = 0x1F,
    Nightstand = 0x20,
    Oven = 0x21,
    PetBed = 0x22,
    PetBowl = 0x23,
    PetCrate = 0x24,
    Refrigerator = 0x25,
    ScratchingPost = 0x26,
    ShoeRack = 0x27,
    Shower = 0x28,
    SideDoor = 0x29,
    Sink = 0x2A,
    Sofa = 0x2B,
    Stove = 0x2C,
    Table = 0x2D,
    Toilet = 0x2E,
    TrashCan = 0x2F,
    LaundryWasher = 0x30,
    Window = 0x31,
    WineCooler = 0x32
}

public enum RelativePositionTag : byte
{
    Under = 0x00,
    NextTo = 0x01,
    Around = 0x02,
    On = 0x03,
    Above = 0x04,
    FrontOf = 0x05,
    Behind = 0x06
}

public enum CommodityTariffFlowTag : byte
{
    Import = 0x00,
    Export = 0x01
}

public enum RefrigeratorTag : byte
{
    Refrigerator = 0x00,
    Freezer = 0x01
}

public enum RoomAirConditionerTag : byte
{
    Evaporator = 0x00,
    Condenser = 0x01
}

/// <summary>
/// On, Off and Toggle take 0x00 to 0x02, while Open, Close and Stop sit at 0x09 to 0x0B after
/// Custom. Range-based grouping of related actions will not work here.
/// </summary>
public enum SwitchesTag : byte
{
    On = 0x00,
    Off = 0x01,
    Toggle = 0x02,
    Up = 0x03,
    Down = 0x04,
    Next = 0x05,
    Previous = 0x06,
    EnterOkSelect = 0x07,
    Custom = 0x08,
    Open = 0x09,
    Close = 0x0A,
    Stop = 0x0B
}

public enum ClosureTag : byte
{
    Covering = 0x00,
    Window = 0x01,
    Barrier = 0x02,
    Cabinet = 0x03,
    Gate = 0x04,
    GarageDoor = 0x05,
    Door = 0x06
}

public enum ClosurePanelTag : byte
{
    Lift = 0x00,
    Tilt = 0x01,
    Sliding = 0x02,
    Rotate = 0x03
}

/// <summary>
/// Each value is explicit, so reordering these declarations leaves the stored bytes unchanged.
/// Declaration order is not value order here, and Curtain is 0x04.
/// </summary>
public enum ClosureCoveringTag : byte
{
    Blind = 0x00,
    Awning = 0x01,
    Shutter = 0x02,
    Venetian = 0x03,
    Curtain = 0x04
}

public enum ClosureWindowTag : byte
{
    Roof = 0x00,
    Facade = 0x01
}

public enum ClosureCabinetTag : byte
{
    CabinetDoor = 0x00,
    Drawer = 0x01,
    Flap = 0x02
}

/// <summary>
/// Values run without gaps from 0x00 to 0x5F, giving 96 members including three reserved
/// placeholders. Every byte up to 0x5F names a member.
/// </summary>
public enum AreaTypeTag : byte
{
    Aisle = 0x00,
    Attic = 0x01,
    BackDoor = 0x02,
    BackYard = 0x03,
    Balcony = 0x04,
    Ballroom = 0x05,
    Bathroom = 0x06,
    Bedroom = 0x07,
    Border = 0x08,
    Boxroom = 0x09,
    BreakfastRoom = 0x0A,
    Carport = 0x0B,
    Cellar = 0x0C,
    Cloakroom = 0x0D,
    Closet = 0x0E,
    Conservatory = 0x0F,
    Corridor = 0x10,
    CraftRoom = 0x11,
    Cupboard = 0x12,
    Deck = 0x13,
    Den = 0x14,
    Dining = 0x15,
    DrawingRoom = 0x16,
    DressingRoom = 0x17,
    Driveway = 0x18,
    Elevator = 0x19,
    Ensuite = 0x1A,
    Entrance = 0x1B,
    Entryway = 0x1C,
    FamilyRoom = 0x1D,
    Foyer = 0x1E,
    FrontDoor = 0x1F,
    FrontYard = 0x20,
    GameRoom = 0x21,
    Garage = 0x22,
    GarageDoor = 0x23,
    Garden = 0x24,
    GardenDoor = 0x25,
    GuestBathroom = 0x26,
    GuestBedroom = 0x27,
    /// <summary>
    /// Reserved members give the bytes 0x28, 0x30 and 0x49 a name, so Enum.IsDefined returns true
    /// for them. Listing all members, for example with Enum.GetValues, includes them alongside real
    /// areas.
    /// </summary>
    Reserved28 = 0x28,
    GuestRoom = 0x29,
    Gym = 0x2A,
    Hallway = 0x2B,
    HearthRoom = 0x2C,
    KidsRoom = 0x2D,
    KidsBedroom = 0x2E,
    Kitchen = 0x2F,
    Reserved30 = 0x30,
    LaundryRoom = 0x31,
    Lawn = 0x32,
    Library = 0x33,
    LivingRoom = 0x34,
    Lounge = 0x35,
    MediaTvRoom = 0x36,
    MudRoom = 0x37,
    MusicRoom = 0x38,
    Nursery = 0x39,
    Office = 0x3A,
    OutdoorKitchen = 0x3B,
    Outside = 0x3C,
    Pantry = 0x3D,
    ParkingLot = 0x3E,
    Parlor = 0x3F,
    Patio = 0x40,
    PlayRoom = 0x41,
    PoolRoom = 0x42,
    Porch = 0x43,
    PrimaryBathroom = 0x44,
    PrimaryBedroom = 0x45,
    Ramp = 0x46,
    ReceptionRoom = 0x47,
    RecreationRoom = 0x48,
    Reserved49 = 0x49,
    Roof = 0x4A,
    Sauna = 0x4B,
    Scullery = 0x4C,
    SewingRoom = 0x4D,
    Shed = 0x4E,
    SideDoor = 0x4F,
    SideYard = 0x50,
    SittingRoom = 0x51,
    Snug = 0x52,
    Spa = 0x53,
    Staircase = 0x54,
    SteamRoom = 0x55,
    StorageRoom = 0x56,
    Studio = 0x57,
    Study = 0x58,
    SunRoom = 0x59,
    SwimmingPool = 0x5A,
    Terrace = 0x5B,
    UtilityRoom = 0x5C,
    Ward = 0x5D,
    Workshop = 0x5E,
    Toilet = 0x5F
}
