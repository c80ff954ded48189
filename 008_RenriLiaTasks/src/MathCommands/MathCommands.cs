/*
 * Constant, Derivative and Integral each turn a stream of input samples into an output value
 * through the same Init and Calculate calls, and each persists only ConstantFactor when
 * serialized. Constant is stateless and scales each input. Derivative and Integral keep the
 * previous sample and its wall-clock time between calls, so their result depends on when Calculate
 * is called and on calling Init first.
 */
using System;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.MathCommands;

[Serializable]
public class Constant : ISerializable, IMathFunction
{
	public double ConstantFactor { get; set; }

	private void Initialize()
	{
		ConstantFactor = 1.0;
	}

	public Constant()
	{
		Initialize();
	}

	/// <summary>
	/// A missing or unreadable "ConstantFactor" entry is swallowed, leaving the default of 1.0 set
	/// by Initialize.
	/// </summary>
	public Constant(SerializationInfo info, StreamingContext ctxt)
	{
		Initialize();
		try
		{
			ConstantFactor = info.GetDouble("ConstantFactor");
		}
		catch (Exception)
		{
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("ConstantFactor", ConstantFactor);
	}

	public void Init(double initialValue)
	{
	}

	/// <summary>
	/// Example: with ConstantFactor 2.5 and input 4, returns 10.
	/// </summary>
	public double Calculate(double input)
	{
		return ConstantFactor * input;
	}
}
[Serializable]
public class Derivative : ISerializable, IMathFunction
{
	private double mValue;

	private double mPreviousValue;

	private DateTime mPreviousTime;

	public double ConstantFactor { get; set; }

	private void Initialize()
	{
		ConstantFactor = 0.6389400000000001 * Math.Pow(10.0, -7.0);
		mPreviousTime = DateTime.MinValue;
		mPreviousValue = 0.0;
		mValue = 0.0;
	}

	public Derivative()
	{
		Initialize();
	}

	/// <summary>
	/// A missing or unreadable entry leaves the default factor from Initialize in place.
	/// </summary>
	public Derivative(SerializationInfo info, StreamingContext ctxt)
	{
		Initialize();
		try
		{
			ConstantFactor = info.GetDouble("ConstantFactor");
		}
		catch (Exception)
		{
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("ConstantFactor", ConstantFactor);
	}

	/// <summary>
	/// Setting the time to MinValue makes the next Calculate only record a baseline sample, so it
	/// returns initialValue.
	/// </summary>
	public void Init(double initialValue)
	{
		mPreviousTime = DateTime.MinValue;
		mPreviousValue = initialValue;
		mValue = initialValue;
	}

	public double Calculate(double value)
	{
		if (mPreviousTime == DateTime.MinValue)
		{
			mPreviousValue = value;
			mPreviousTime = DateTime.Now;
		}
		else
		{
			DateTime now = DateTime.Now;
			// If the clock went backwards, the stored time is clamped to now, giving zero elapsed
			// seconds, which keeps the last rate.
			if (mPreviousTime > now)
			{
				mPreviousTime = now;
			}
			double totalSeconds = (now - mPreviousTime).TotalSeconds;
			if (totalSeconds > 0.0)
			{
				double change = value - mPreviousValue;
				// Example: 10 then 16, two seconds apart, gives (16 - 10) / 2 = 3 per second.
				mValue = change / totalSeconds;
			}
			mPreviousTime = now;
			mPreviousValue = value;
		}
		return mValue;
	}
}
[Serializable]
public class Integral : ISerializable, IMathFunction
{
	private double mValue;

	private double mPreviousValue;

	private DateTime mPreviousTime;

	public double ConstantFactor { get; set; }

	private void Initialize()
	{
		ConstantFactor = 0.6389400000000001 * Math.Pow(10.0, -7.0);
		mPreviousTime = DateTime.MinValue;
		mPreviousValue = 0.0;
		mValue = 0.0;
	}

	public Integral()
	{
		Initialize();
	}

	public Integral(SerializationInfo info, StreamingContext ctxt)
	{
		Initialize();
		try
		{
			ConstantFactor = info.GetDouble("ConstantFactor");
		}
		catch (Exception)
		{
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("ConstantFactor", ConstantFactor);
	}

	public void Init(double initialValue)
	{
		// Unlike Derivative, the time is stamped here, so the first Calculate already integrates
		// from the Init moment.
		mPreviousTime = DateTime.Now;
		mPreviousValue = initialValue;
		mValue = initialValue;
	}

	public double Calculate(double value)
	{
		DateTime now = DateTime.Now;
		if (mPreviousTime > now)
		{
			mPreviousTime = now;
		}
		double totalSeconds = (now - mPreviousTime).TotalSeconds;
		double sum = value + mPreviousValue;
		// Trapezoid step: previous 2, current 4, 0.5 s elapsed adds ConstantFactor * 0.5 * 6 / 2 =
		// 1.5 * ConstantFactor to the running total.
		mValue += ConstantFactor * totalSeconds * sum / 2.0;
		mPreviousTime = now;
		mPreviousValue = value;
		return mValue;
	}
}
