using System.Reflection;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class PdaTests
    {
        private readonly ITestOutputHelper _out;
        public PdaTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Probe()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start();
            int f = 0;
            while (GameObject.Find("PdaButton") == null && f++ < 600) EngineHost.RunFrame();
            _out.WriteLine("frames " + f);
            _out.WriteLine("floors " + Object.FindObjectsOfType<FloorController>().Length);
            UICamera.Click(GameObject.Find("PdaButton"));
            EngineHost.RunFrames(3);
            UICamera.Click(GameObject.Find("ShopSlot(Clone)"));
            EngineHost.RunFrames(10);
            var t = Object.FindObjectOfType<FurnitureItemTemplateController>();
            _out.WriteLine("template " + (t == null ? "null" : t.name + " " + t.transform.position));
            var cam = Camera.main;
            _out.WriteLine("cam " + (cam == null ? "null" : cam.name + " " + cam.transform.position + " " + cam.transform.forward));
            foreach (var fl in Object.FindObjectsOfType<FloorController>()) _out.WriteLine("floor " + fl.name + " " + fl.transform.position);
            var canPlace = typeof(FurnitureItemTemplateController).GetField("_canPlace", BindingFlags.NonPublic | BindingFlags.Instance);
            if (t != null) _out.WriteLine("canPlace " + canPlace.GetValue(t));
        }
    }
}
