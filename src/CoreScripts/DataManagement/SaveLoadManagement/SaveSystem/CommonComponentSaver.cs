using System.Collections.Generic;

namespace CoreScripts.DataManagement.SaveLoadManagement.SaveSystem
{
    /// <summary>
    /// Saves the components that live through the whole game (player, realty, work) in one file.
    /// </summary>
    public class CommonComponentSaver
    {
        private readonly List<ISavingCommonGameComponent> _components = new List<ISavingCommonGameComponent>();
        private readonly ComponentsSaveFile _file;

        public CommonComponentSaver(string path)
        {
            _file = new ComponentsSaveFile(path);
        }

        public void AddComponentToSaveList(ISavingCommonGameComponent component)
        {
            if (!_components.Contains(component))
            {
                _components.Add(component);
            }
        }

        public void RemoveComponentFromSaveList(ISavingCommonGameComponent component)
        {
            _components.Remove(component);
        }

        /// <summary>
        /// The data last saved under the component's name, or null when none was.
        /// </summary>
        public string GetCommonComponent(ISavingCommonGameComponent component)
        {
            return _file.Get(component.GetComponentName());
        }

        /// <summary>
        /// Stores the data of each dirty component and clears its flag; the file is rewritten only
        /// when a component was dirty.
        /// </summary>
        public void Save()
        {
            bool changed = false;
            foreach (ISavingCommonGameComponent component in _components)
            {
                if (component.IsDirty())
                {
                    _file.Set(component.GetComponentName(), component.GetSaveData());
                    component.SetDirty(false);
                    changed = true;
                }
            }

            if (changed)
            {
                _file.Write();
            }
        }

        public void Clear()
        {
            _file.Delete();
        }
    }
}
