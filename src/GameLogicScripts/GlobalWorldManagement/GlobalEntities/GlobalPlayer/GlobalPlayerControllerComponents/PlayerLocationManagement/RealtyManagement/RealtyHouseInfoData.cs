/*
 * Keeps one house's live pricing state: whether its dirt baseline has been taken, the baseline
 * counts, the current cost, and the last computed comfort and price parts. Only IsNewHouse,
 * CurrentCost and the two start counts are exchanged with RealtyHouseInfoDataSaveModel;
 * TotalComfort, HousePrice and ItemsPrice stay at zero after loading until the cost is recomputed.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.Evaluators;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement
{
    public class RealtyHouseInfoData
    {
        public bool IsNewHouse;

        public int CurrentCost;

        public int StartDirtCount;
        public int StartGarbageCount;

        public float TotalComfort;
        public float HousePrice;
        public float ItemsPrice;

        private IEvaluator _evaluator;
        /// <summary>
        /// The save model this data was loaded from; GetSaveModel reuses it, so each call
        /// overwrites and returns the same instance.
        /// </summary>
        private RealtyHouseInfoDataSaveModel _saveModel;

        public RealtyHouseInfoData()
        {
        }

        public RealtyHouseInfoData(RealtyHouseInfoDataSaveModel saveModel)
        {
            _saveModel = saveModel;

            StartDirtCount = _saveModel.StartDirtCount;
            StartGarbageCount = _saveModel.StartGarbageCount;
            CurrentCost = _saveModel.CurrentCost;
            IsNewHouse = _saveModel.NewHouse;
        }

        public RealtyHouseInfoDataSaveModel GetSaveModel()
        {
            if (_saveModel == null)
            {
                _saveModel = new RealtyHouseInfoDataSaveModel();
            }

            _saveModel.StartDirtCount = StartDirtCount;
            _saveModel.StartGarbageCount = StartGarbageCount;
            _saveModel.CurrentCost = CurrentCost;
            _saveModel.NewHouse = IsNewHouse;

            return _saveModel;
        }

        public float GetDirtAndGarbageCoefficient(int currentDirtCount, int currentGarbageCount)
        {
            // With no baseline there is no dirt penalty, and the division below is avoided.
            if (StartDirtCount + StartGarbageCount <= 0)
            {
                return 0;
            }

            if (_evaluator == null)
            {
                _evaluator = new SigmoidEvaluator(Vector2.zero, Vector2.one, -0.599f);
            }

            // The ratio of remaining to starting dirt and garbage, clamped to 0..1, feeds the
            // sigmoid: 5 left of 20 passes 0.25, and more mess than at the start still passes 1.
            return _evaluator.Evaluate(Mathf.Clamp01((currentDirtCount + currentGarbageCount) /
                                                     (float) (StartDirtCount + StartGarbageCount)));
        }

        public void ResetData(RealtyHouseTemplate realtyHouseTemplate)
        {
            // Start counts are left as they are; UpdateDataFromLevel overwrites them because
            // IsNewHouse is set.
            CurrentCost = realtyHouseTemplate.PriceRange.Min;
            IsNewHouse = true;
        }
    }
}
