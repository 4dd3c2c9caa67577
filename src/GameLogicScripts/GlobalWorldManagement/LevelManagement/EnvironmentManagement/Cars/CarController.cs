/*
 * Drives one pooled car along a CarPath. Each ManualUpdate turns the car toward the next point on
 * the horizontal plane at up to 90 degrees a second, moves it forward at a fixed speed, steps to
 * the next point once within 3 units, and tells the manager when the last point is reached.
 * SetPath must be called before ManualUpdate, and a body colour is picked at random each time
 * OnObjectGetFromPull runs.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.EnvironmentManagement.Cars
{
	public class CarController : MonoBehaviour, IPoolObject
	{
		[SerializeField] private MaterialLink _bodyMaterialLink;
		[SerializeField] private System.Collections.Generic.List<Transform> _wheels;


		private Transform _cachedTransform;
		private CarsSimulationManager _manager;
		private CarPath _currentPath;
		private int _currentPathIndex;
		private const float Speed = 7.5f;

		/// <summary>
		/// Four body colours; OnObjectGetFromPull picks one at random.
		/// </summary>
		private readonly Color[] _bodyColors = {new Color(0.65f, 0, 0), new Color(0, 0.65f, 0.33f), new Color(0.75f, 0.69f, 0.19f), new Color(0.23f, 0.19f, 0.68f)};

		private void Awake()
		{
			_cachedTransform = transform;
		}

		public void Initialize(CarsSimulationManager manager)
		{
			_manager = manager;
		}

		public void ManualUpdate(float deltaTime)
		{
			// The target is always the point after the current index, so a path needs at least two
			// points.
			Vector3 vectorToPoint = _currentPath.Points[_currentPathIndex + 1].position - _cachedTransform.position;
			
			// Vector turn
			vectorToPoint.y = 0;
			// Turning is limited to deltaTime * 90 degrees per tick, so the car bends toward the
			// point instead of snapping.
			_cachedTransform.rotation = Quaternion.RotateTowards(_cachedTransform.rotation, Quaternion.LookRotation(vectorToPoint), deltaTime * 90f);
			
			// Move
			_cachedTransform.position += _cachedTransform.forward * deltaTime * Speed;
			
			// Point check
			if (vectorToPoint.sqrMagnitude < 9f)
			{
				// Index Length - 2 means the target is the last point: a 5-point path ends when
				// the index reaches 3.
				if (_currentPathIndex == _currentPath.Points.Length - 2)
				{
					_manager.OnPathEnd(this);
				}
				else
				{
					_currentPathIndex++;
				}
			}
			
			// Wheel animation
			foreach (Transform wheel in _wheels)
			{
				// 1440 degrees a second is four turns per second around each wheel's own forward
				// axis.
				wheel.Rotate(wheel.forward, deltaTime * 1440f, Space.World);
			}
		}

		public void SetPath(CarPath path)
		{
			_currentPath = path;
			_currentPathIndex = 0;
			// Snaps the car to the first point, facing the second one.
			_cachedTransform.position = path.Points[0].position;
			_cachedTransform.forward = path.Points[1].position - path.Points[0].position;
		}

		public void OnObjectPulled()
		{

		}

		public void OnObjectGetFromPull()
		{
			// Random.Range with ints excludes the upper bound, so any of the four colours can be
			// chosen.
			_bodyMaterialLink.GetInstanceMaterial().color = _bodyColors[UnityEngine.Random.Range(0, _bodyColors.Length)];
		}

		public Transform GetCachedTransform()
		{
			return _cachedTransform;
		}
	}
}
