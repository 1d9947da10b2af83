/*
 * Simulates scrolling on one axis as a single offset, pos, checked against the area and content
 * edges it was built with. Dragging moves pos directly, with resistance past an edge. After
 * release it either follows an eased scrollTo animation or coasts with drag and friction while a
 * spring pulls any overrun back. The owner calls updateDrag or updateNoDrag once per frame and
 * then reads pos.
 */
using UnityEngine;

public class ScrollCalculator
{
	public float pos;
	
	protected float areaMin;
	protected float areaMax;
	
	protected float contentMin;
	protected float contentMax;
	
	protected float areaSize;
	private float contentSize;
	
	protected float speed;
	
	private float moveTarget;
	private float moveStart;
	private float moveDuration;
	private float moveTime;
	private bool moving;
	
	private float quadraticDrag = 0.0004f;
	private float drag = 1.1f;
	private float friction = 10;
	
	private float pull = 1.5f;
	private float pullSq = 0.8f;
	
	public ScrollCalculator(float areaMin, float areaMax, float contentMin, float contentMax, float initialPosition)
	{
		this.areaMin = areaMin;
		this.areaMax = areaMax;
		this.contentMin = contentMin;
		this.contentMax = contentMax;
		
		areaSize = areaMax - areaMin;
		contentSize = contentMax - contentMin;
		pos = initialPosition;
	}
	
	/// <summary>
	/// Past an edge the drag is scaled by the square of the share of the area still covered: area
	/// 100 with 20 of overrun gives ratio 0.8 and a factor of 0.64.
	/// </summary>
	public virtual void updateDrag(float time, float distance)
	{
		float ratio = 1;
		if(pos + contentMin > areaMin)
		{
			ratio = (areaSize - (pos + contentMin - areaMin)) / areaSize;
		}
		if(pos + contentMax < areaMax)
		{
			ratio = (areaSize - (areaMax - pos - contentMax)) / areaSize;
		}
		distance *= ratio * ratio;
		
		// A drag takes over from any scrollTo still running.
		moving = false;
		// This speed carries into coasting once the drag is released.
		speed = distance / time;
		pos = pos + distance;
	}
	
	public virtual void updateNoDrag(float time)
	{
		if(moving)
		{
			updateMove(time);
		}
		else
		{
			updateOverrun(time);
		}
	}
	
	/// <summary>
	/// Runs only while moving or out of bounds. Speed first loses quadratic, linear and constant
	/// terms and stops rather than reversing, e.g. 500 over 0.02 s loses (100 + 550 + 10) × 0.02 =
	/// 13.2; then any overrun adds a spring toward the edge.
	/// </summary>
	public virtual void updateOverrun(float time)
	{
		if(speed != 0 || pos + contentMin > areaMin || pos + contentMax < areaMax)
		{
			if(speed > 0)
			{
				speed -= (speed * speed * quadraticDrag + speed * drag + friction) * time;
				if(speed <= 0)
				{
					speed = 0;
				}
			}
			else
			{
				speed += (speed * speed * quadraticDrag - speed * drag + friction) * time;
				if(speed >= 0)
				{
					speed = 0;
				}
			}
			
			if(pos + contentMin > areaMin)
			{
				float overrun = pos + contentMin - areaMin;
				speed -= (overrun * overrun * pullSq + overrun * pull) * time;
			}
			else if(areaSize > contentSize)
			{
				float overrun = areaMin - contentMin - pos;
				speed += (overrun * overrun * pullSq + overrun * pull) * time;
			}
			else if(pos + contentMax < areaMax)
			{
				float overrun = areaMax - pos - contentMax;
				speed += (overrun * overrun * pullSq + overrun * pull) * time;
			}
			
			float distance = speed * time;
			// A step that would cross back over an edge lands on it and stops, so the spring never
			// overshoots.
			if(pos + contentMin > areaMin && pos + distance + contentMin <= areaMin)
			{
				pos = areaMin - contentMin;
				speed = 0;
			}
			else if(areaSize > contentSize && pos + contentMin < areaMin && pos + distance + contentMin >= areaMin)
			{
				pos = areaMin - contentMin;
				speed = 0;
			}
			else if(pos + contentMax < areaMax && pos + distance + contentMax >= areaMax)
			{
				pos = areaMax - contentMax;
				speed = 0;
			}
			else
			{
				pos += distance;
			}
		}
	}
	
	public void updateMove(float time)
	{
		moveTime += time;
		if(moveTime >= moveDuration)
		{
			pos = moveTarget;
			moving = false;
		}
		else
		{
			pos = easeInOut(moveTime, moveStart, moveTarget - moveStart, moveDuration);
		}
	}
	
	/// <summary>
	/// Does nothing and returns false when the content is smaller than the area or when the clamped
	/// target equals pos; the clamp keeps the area covered.
	/// </summary>
	public bool scrollTo(float position, float time)
	{
		if(areaSize > contentSize)
		{
			return false;
		}
		
		if(position + contentMin > areaMin)
		{
			position = areaMin - contentMin;
		}
		else if(position + contentMax < areaMax)
		{
			position = areaMax - contentMax;
		}
		
		if(position == pos)
		{
			return false;
		}
		
		speed = 0;
		moveTarget = position;
		moveStart = pos;
		moveDuration = time;
		moveTime = 0;
		moving = true;
		return true;
	}
	
	public void scrollToInstantly(float position)
	{
		pos = position;
		speed = 0;
	}
	
	private float easeInOut(float time, float start, float distance, float totalTime)
	{
		// Speeds up over the first half of totalTime and slows over the second; at half time it
		// returns start plus half the distance.
		if((time /= totalTime * 0.5f) < 1)
		{
			return distance * 0.5f * time * time + start;
		}
		else
		{
			return -distance * 0.5f * ((--time) * (time - 2) - 1) + start;
		}
	}
	
	virtual public float posY
	{
		get
		{
			return 0;
		}
	}
}
