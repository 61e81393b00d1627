/*
 * Contract for lockable items, exposing name, id, path, unlock kind, lock state update and
 * decoration flag.
 */
namespace LorleVan
{
    public interface IUnlockable
    {
        string GetUnlockItemName();
        int GetItemId();
        string GetUnlockItemPath();
        UnLockType UnLockType { get; }
        
        void UpdateLockState(bool state);

        bool IsDecoration();
    }
}
