/*
 * Describes a store of cash and play meters: totals read per Blackbox.Term, cash store limits,
 * values and counts keyed by id, and add methods that record each money movement. Failures surface
 * through the error and exception events and meter changes through MetersChanged.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public delegate void BlackboxErrorHandler(object sender, string description);
    public delegate void BlackboxExceptionHandler(object sender, string description, System.Exception ex);

    public interface IBlackbox
    {
        event BlackboxErrorHandler BlackboxError;
        event BlackboxExceptionHandler BlackboxException;

        /// <summary>
        /// Takes the folder the meters are kept in, so it comes before Save and the readers.
        /// </summary>
        void Init(string bbFolder);
        void Save();

        System.DateTime GetWhenStartedUTC(Blackbox.Term term);

        /// <summary>
        /// Term totals are read as long while the Add methods take int amounts, so a total can
        /// exceed any single amount added.
        /// </summary>
        long GetCashIn(Blackbox.Term term);
        long GetCashOut(Blackbox.Term term);
        long GetTicketIn(Blackbox.Term term);
        long GetTicketOut(Blackbox.Term term);
        long GetChange(Blackbox.Term term);
        long GetNoteIn(Blackbox.Term term);
        long GetNoteOut(Blackbox.Term term);
        long GetCashlessIn(Blackbox.Term term);
        long GetCashlessOut(Blackbox.Term term);
        long GetRefill(Blackbox.Term term);
        long GetSpent(Blackbox.Term term);
        long GetWon(Blackbox.Term term);
        long GetPlays(Blackbox.Term term);

        /// <summary>
        /// Cash stores are looked up by int id, the same id that AddCashStore and SubCashStore
        /// take.
        /// </summary>
        long GetCashStoreLimit(int id);
        long GetCashStoreValue(int id);
        long GetCashStoreCount(int id);

        void SetCashStoreLimit(int id, long val);
        void SetCashStoreValue(int id, long val);
        void SetCashStoreCount(int id, long val);

        event System.EventHandler MetersChanged;

        /// <summary>
        /// The last heartbeat is reachable both through GetLastHeartbeatUTC and the settable
        /// LastHeartbeatUTC property.
        /// </summary>
        System.DateTime StartUTCSinceReboot();
        System.DateTime GetLastHeartbeatUTC();

        void CashInAdd(int amount);

        void TicketInAdd(int amount);

        void TicketOutAdd(int amount);

        void NoteInAdd(int amount);

        void NoteOutAdd(int amount);

        void EMoneyInAdd(int amount);

        void EMoneyOutAdd(int amount);

        /// <summary>
        /// Item count and item value are passed separately, matching the separate count and value
        /// getters and setters above.
        /// </summary>
        void AddCashStore(int cashboxStoreId, int numItems, int valItems);

        void SubCashStore(int cashboxStoreId, int numItems, int valItems);

        void SetLastNote(int val);

        void ChangeAdd(int amount);

        void SetLastChange(int amount);

        void CashOutAdd(int amount);

        void SpentAdd(int amount);

        void WonAdd(int amount);

        void RefillAdd(int amount);

        System.DateTime LastHeartbeatUTC { get; set; }

        void PlaysAdd(int amount);

        /// <summary>
        /// Clearing comes in two separate calls, ClearShort and ClearLong, each a distinct reset.
        /// </summary>
        void ClearShort();

        void ClearLong();

        void HandPayAdd(int amount);

        long GetHandPay(Blackbox.Term term);

        int CashInOdd();

        int SpentOdd();



    }
}
