/*
 * Has the same four members as ISavingCommonGameComponent but is a separate type, so neither can
 * stand in for the other.
 */
namespace CoreScripts.DataManagement.SaveLoadManagement.SaveSystem
{
    public interface ISavingGameLocationComponent
    { 
        string GetComponentName();
        string GetSaveData();
        bool IsDirty();
        void SetDirty(bool isDirty);
    }
}
