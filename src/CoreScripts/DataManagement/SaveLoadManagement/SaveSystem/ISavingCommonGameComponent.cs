/*
 * Contract for a saveable component: a name, a serialized data string and a dirty flag that can be
 * set.
 */
namespace CoreScripts.DataManagement.SaveLoadManagement.SaveSystem
{
    public interface ISavingCommonGameComponent
    {
        string GetComponentName();
        string GetSaveData();
        bool IsDirty();
        void SetDirty(bool isDirty);
    }
}
