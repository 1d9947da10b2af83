// Stand-in for the GoKit tween library: a flow moves transforms to their targets with an ease,
// each tween from its start time in the flow, driven by the engine's frame loop (PluginRunner).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three eases here, Linear the default; GoKit's own GoEaseType has many more.
/// </summary>
public enum GoEaseType
{
	Linear,
	QuadIn,
	QuadInOut
}

public enum GoTweenState
{
	Paused,
	Running,
	Complete
}

public class GoTweenConfig
{
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Vector3 target;
	internal bool isRelative;

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	/// <summary>
	/// Position is the only property this config can tween, unlike GoKit's GoTweenConfig, which
	/// also tweens scale, rotation and more.
	/// </summary>
	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		target = endValue;
		this.isRelative = isRelative;
		return this;
	}
}

public class GoTween
{
	readonly Transform target;
	readonly float duration;
	readonly GoTweenConfig config;
	readonly Action<GoTween> onComplete;
	Vector3 from, to;
	bool started;
	internal bool ended;

	public GoTween(Transform target, float duration, GoTweenConfig config, Action<GoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		this.onComplete = onComplete;
	}

	/// <summary>Moves the transform to where it is at <paramref name="time"/> seconds after the tween's start.</summary>
	internal void update(float time)
	{
		if (target == null)
		{
			ended = true;
			return;
		}
		if (!started)
		{
			started = true;
			from = target.position;
			to = config.isRelative ? from + config.target : config.target;
		}
		float t = duration > 0 ? Math.Min(1f, time / duration) : 1f;
		target.position = from + (to - from) * ease(t);
		if (t < 1f) return;
		ended = true;
		if (onComplete != null) onComplete(this);
	}

	float ease(float t)
	{
		switch (config.easeType)
		{
		case GoEaseType.QuadIn: return t * t;
		case GoEaseType.QuadInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		default: return t;
		}
	}
}

public class GoTweenFlow
{
	readonly List<KeyValuePair<float, GoTween>> tweens = new List<KeyValuePair<float, GoTween>>();
	public GoTweenState state { get; private set; }
	public float totalElapsedTime { get; private set; }

	public GoTweenFlow insert(float startTime, GoTween tween)
	{
		tweens.Add(new KeyValuePair<float, GoTween>(startTime, tween));
		return this;
	}

	public void play()
	{
		state = GoTweenState.Running;
		if (tweens.Count == 0)
			state = GoTweenState.Complete;
		else if (!PluginRunner.flows.Contains(this))
		{
			PluginRunner.ensure();
			PluginRunner.flows.Add(this);
		}
	}

	public void destroy()
	{
		PluginRunner.flows.Remove(this);
	}

	internal void update(float deltaTime)
	{
		totalElapsedTime += deltaTime;
		bool allEnded = true;
		foreach (KeyValuePair<float, GoTween> entry in tweens)
		{
			if (!entry.Value.ended && totalElapsedTime >= entry.Key)
				entry.Value.update(totalElapsedTime - entry.Key);
			allEnded &= entry.Value.ended;
		}
		if (!allEnded) return;
		state = GoTweenState.Complete;
		destroy();
	}
}
