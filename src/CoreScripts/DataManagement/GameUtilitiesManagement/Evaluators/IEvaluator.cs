namespace CoreScripts.DataManagement.GameUtilitiesManagement.Evaluators
{
    public interface IEvaluator
    {
        float Evaluate(float x);
    }
}
