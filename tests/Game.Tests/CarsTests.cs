/*
 * Runs the game for 1900 frames with a three-point street path added to each loaded scene. It
 * checks that every car appears at the path's start and disappears near its end. It also checks
 * that three to six trips are made by only one or two distinct cars, so finished cars are reused.
 */
using System.Collections.Generic;
using System.Linq;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.EnvironmentManagement.Cars;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class CarsTests
    {
        [Fact]
        public void OverAMinute_CarsDriveTheirPathToItsEndAndReturnToThePool()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start(0);
            // The location scene's street: one path with a corner.
            Vector3[] points = { Vector3.zero, new Vector3(20, 0, 0), new Vector3(20, 0, 20) };
            // SceneManager performs queued loads only at the start of the next frame, so this
            // handler, added before the first RunFrame, is in time for any load queued by Start.
            SceneManager.sceneLoaded += (scene, mode) =>
                new GameObject("CarPath").AddComponent<CarPath>().Points = points.Select(point =>
                {
                    var pointTransform = new GameObject("Point").transform;
                    pointTransform.position = point;
                    return pointTransform;
                }).ToArray();

            var seen = new HashSet<CarController>();
            var driving = new Dictionary<CarController, Vector3>();
            int trips = 0;
            for (int frame = 0; frame < 1900; frame++)
            {
                EngineHost.RunFrame();
                // The keys are copied because cars are removed from the dictionary inside the
                // loop. An active car only records its latest position, so when it turns inactive
                // the last recorded position is where its trip ended, which must be within 3.5 of
                // points[2].
                foreach (CarController car in driving.Keys.ToList())
                {
                    if (car.gameObject.activeSelf)
                    {
                        driving[car] = car.transform.position;
                        continue;
                    }
                    Assert.InRange(Vector3.Distance(driving[car], points[2]), 0f, 3.5f);
                    driving.Remove(car);
                    trips++;
                }
                // A car not being tracked is either new or back from the pool, and it must appear
                // within 0.5 of points[0] before its position is tracked.
                foreach (CarController car in Object.FindObjectsOfType<CarController>().Where(c => !driving.ContainsKey(c)))
                {
                    Assert.InRange(Vector3.Distance(car.transform.position, points[0]), 0f, 0.5f);
                    driving[car] = car.transform.position;
                    seen.Add(car);
                }
            }

            Assert.InRange(trips, 3, 6);
            Assert.InRange(seen.Count, 1, 2);
        }
    }
}
