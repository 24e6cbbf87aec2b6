// Stand-in for SocialCandy, the outside sign-in, advert and billing service carried by the first
// scene's "Game" object. No network here: one local user signs in (setting GAME_USER, default "1"),
// no advert is shown, and billing answers unpaid unless a test sets m_pay.
using System;
using UnityEngine;

public class SocialCandy : Singleton<SocialCandy>
{
    public event Action<int, string> UserChanged;

    /// <summary>
    /// Billing answer. Unpaid unless a test's own call sets it.
    /// </summary>
    public bool m_pay = false;

    bool f_signed_in = false;

    /// <summary>
    /// The sign-in comes on the first Update, once the scene's Start calls have subscribed.
    /// </summary>
    void Update()
    {
        if (!f_signed_in)
        {
            string user = Environment.GetEnvironmentVariable("GAME_USER");
            if (string.IsNullOrEmpty(user))
                user = "1";
            switch_user(int.Parse(user), user);
        }
    }

    public void switch_user(int userid, string username)
    {
        f_signed_in = true;
        if (UserChanged != null)
            UserChanged(userid, username);
    }

    public void advert_full(string place, Action closed)
    {
        if (closed != null)
            closed();
    }

    public void advert_cache_full(string place) { }

    public void advert_periodic_update(int period) { }

    public bool advert_is_now { get { return false; } }

    public void recommend() { }

    public bool GameIsPlaying { get; set; }

    public bool IsConnected { get { return f_signed_in; } }

    public void buy(Catalogue.Good good, Action<bool, Catalogue.Good> done)
    {
        done(m_pay, good);
    }
}
