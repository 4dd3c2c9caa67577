using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.Evaluators
{
    /// <summary>
    /// S-curve from point A to point B: x is clamped to the span of A.x and B.x, the curve passes
    /// through A, B and their midpoint. Steepness k lies in (-1, 1): 0 is a straight line, negative
    /// values flatten the ends and steepen the middle, positive values do the opposite.
    /// </summary>
    public class SigmoidEvaluator : IEvaluator
    {
        private readonly Vector2 _ptA;
        private readonly Vector2 _ptB;
        private readonly float _k;

        public SigmoidEvaluator(Vector2 ptA, Vector2 ptB, float k)
        {
            _ptA = ptA;
            _ptB = ptB;
            _k = k;
        }

        public float Evaluate(float x)
        {
            float xMid = (_ptA.x + _ptB.x) / 2f;
            float yMid = (_ptA.y + _ptB.y) / 2f;
            // t runs from -1 at A to 1 at B.
            float t = (Mathf.Clamp(x, Mathf.Min(_ptA.x, _ptB.x), Mathf.Max(_ptA.x, _ptB.x)) - xMid) * 2f / (_ptB.x - _ptA.x);
            float shaped = t * (1f - _k) / (_k * (1f - 2f * Mathf.Abs(t)) + 1f);
            return yMid + shaped * (_ptB.y - _ptA.y) / 2f;
        }
    }
}
