/*
 * Four day phases, declared in the order Dawn, Day, Dusk, Night.
 */
namespace DorroFen
{
    public enum DayPhase
    {
        Dawn,
        Day,
        Dusk,
        Night
    }
}
