/*
 * Turns a stream of pointer positions into a smoothed velocity: a time-based differentiator feeds
 * a low-pass filter, and both are clocked by the UI time.
 */
using Filtres;
using UnityEngine;

public class ContactTracker
{
	private PasseBas pb = new PasseBas();
	private Derivee dev = new Derivee();

    public ContactTracker()
    {
        pb.f_for_ui = true;
        dev.f_for_ui = true;
    }

	/// <summary>
	/// Starts a new contact with velocity set to zero, so the speed from one contact does not carry
	/// into the next.
	/// </summary>
	public void first(Vector2 p)
	{
		dev.reset(p);
		pb.reset(dev.output);
	}
	
	public void next(Vector2 p)
	{
		dev.set(p);
		pb.set(dev.output);
	}

    public void update()
    {
    }

    public Vector2 Pos
    {
        get
        {
            return dev.input;
        }
    }

    public Vector2 Speed
    {
        get{
            return pb.output;
        }
    }

}
