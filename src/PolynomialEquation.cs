/// <summary>
/// A polynomial set in the inspector: coefficients[i] multiplies x to the power i.
/// </summary>
[System.Serializable]
public class PolynomialEquation
{
	public float[] coefficients;

	public float Evaluate(float x)
	{
		float result = 0;
		float power = 1;
		foreach (float coefficient in coefficients)
		{
			result += coefficient * power;
			power *= x;
		}
		return result;
	}
}
