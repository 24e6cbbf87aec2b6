/*
 * Holds one player's saved state: coins that raise an event when they change, sound and side
 * settings, the grade and achievement snapshots, and m_attribs, a string array of markers and
 * "name=value" entries. AccountManager builds the default account, and it loads and saves one
 * encrypted file per user id under Application.persistentDataPath, with keys derived from that
 * file's path. Load never fails: on any error it returns a fresh default account for the requested
 * id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Catalogue;

namespace Stockage
{
    [Serializable]
    public class Account
    {
        public delegate void CoinsChangedHandler(uint newcoins);
        /// <summary>
        /// The field target keeps the event's subscribers out of the serialized account.
        /// </summary>
        [field: NonSerialized]
        public event CoinsChangedHandler CoinsChanged;

        public string m_user_id;

        private uint m_coins;

        public uint Coins
        {
            get { return m_coins; }
            set
            {
                // The event fires only when the value actually changes; assigning the same amount
                // raises nothing.
                if (m_coins != value)
                {
                    m_coins = value;
                    if (CoinsChanged != null) CoinsChanged(m_coins);
                }
            }
        }

        public bool m_mute_sfx;
        public bool m_mute_zik;
        public bool m_leftside;

        public Grades.GradeSaveData m_grade;
        public Achievements.AchievementState m_achievements;

        /// <summary>
        /// Bare entries are markers; "name=value" entries hold counters and keys. Lookups match the
        /// prefix name+"=", so the first matching entry wins.
        /// </summary>
        public string[] m_attribs;

        public bool test_marker(string code)
        {
            // Needs an exact match, so an entry such as "airstrike=3" does not count as the marker
            // "airstrike".
            foreach (string s in m_attribs) if (s == code) return true;
            return false;
        }

        /// <summary>
        /// Appends without checking for an existing entry, so the same marker can be stored twice.
        /// </summary>
        public void set_marker(string code)
        {
            List<string> l = new List<string>(m_attribs);
            l.Add(code);
            m_attribs = l.ToArray();
        }

        public int get_counter(string marker)
        {
            string c = marker + "=";
            // Parses the text after '='. Example: "liveup=3" gives 3, and a missing counter gives
            // 0.
            foreach (string s in m_attribs) if (s.StartsWith(c)) return int.Parse(s.Substring(c.Length));
            return 0;
        }

        public void set_counter(string marker, int num)
        {
            string c = marker + "=";
            // Negative values are stored as 0. Example: set_counter("liveup", -2) stores
            // "liveup=0".
            num = Mathf.Clamp(num, 0, int.MaxValue);
            for (int i = 0; i < m_attribs.Length; i++)
            {
                string s = m_attribs[i];
                if (s.StartsWith(c))
                {
                    m_attribs[i] = c + num.ToString();
                    return;
                }
            }
            // With no entry found, a new "name=value" entry is appended.
            set_marker(c + num.ToString());
        }

        public bool dec_counter(string marker)
        {
            string c = marker + "=";
            for (int i = 0; i < m_attribs.Length; i++)
            {
                string s = m_attribs[i];
                if (s.StartsWith(c))
                {
                    int val = int.Parse(s.Substring(c.Length));
                    // Returns false, leaving the entry untouched, when the counter is missing or
                    // already 0. Example: "airstrike=1" becomes "airstrike=0" and returns true;
                    // the next call returns false.
                    if (val <= 0) return false;
                    val = Mathf.Clamp(val - 1, 0, int.MaxValue);
                    m_attribs[i] = c + val.ToString();
                    return true;
                }
            }

            return false;
        }

        public string get_key(string key)
        {
            string c = key + "=";
            // Returns null when the key is absent.
            foreach (string s in m_attribs) if (s.StartsWith(c)) return s.Substring(c.Length);
            return null;
        }

        public void set_key(string key, string val)
        {
            string c = key + "=";
            for (int i = 0; i < m_attribs.Length; i++)
            {
                string s = m_attribs[i];
                if (s.StartsWith(c))
                {
                    m_attribs[i] = c + val;
                    return;
                }
            }
            set_marker(c + val);
        }
    }

    public static class AccountManager
    {
        /// <summary>
        /// Keys derived for the path stored in password, reused while the same path is used.
        /// </summary>
        static byte[] key1, key2;
        static string password = string.Empty;

        static void setkey(string fn)
        {
            // Keys are recomputed only when the path differs from the one used last time.
            if (fn != password)
            {
                password = fn;
                Crypto.GetKeys(password, out key1, out key2);
            }
        }

        static public Account Create()
        {
            Account acc = new Account();
            acc.m_user_id = string.Empty;
            acc.Coins = 0;
            acc.m_mute_zik = false;
            acc.m_mute_sfx = false;
            acc.m_leftside = true;
            // m_attribs must hold an array before set_marker, since building a List from null
            // throws.
            acc.m_attribs = new string[] { };
            acc.m_achievements = new Achievements.AchievementState();
            acc.set_marker("idAmmo00");
            acc.set_marker("idAmmo07");
            acc.set_marker("idCusto00");
            acc.set_key("ammo_a", "idAmmo10");
            acc.set_key("ammo_h", "idAmmo03");
            acc.set_key("background", "idCusto00");
            acc.set_counter("airstrike", 3);
            acc.set_counter("liveup", 3);
            return acc;
        }

        static public Account Load(string userid)
        {
            try
            {
                // One file per user id; Save builds the same path, so both sides derive the same
                // keys.
                string path = Application.persistentDataPath + '/' + userid + ".db";
                setkey(path);
                Account ret = (Account)BinaryStorage.FromBytes(Crypto.Decrypt(System.IO.File.ReadAllBytes(path), key1, key2));
                // A null result is turned into an exception so that it takes the same fallback
                // path as a read failure.
                if (ret == null) throw new Exception("bad account format");
                return ret;
            }
            catch
            {
                // Any failure, including a missing file, failed decryption or a wrong format,
                // yields a new default account with this id; nothing is written to disk here.
                Debug.Log("nouveau compte");
                Account acc = Create();
                acc.m_user_id = userid;
                return acc;
            }
        }

        static public bool Save(Account account)
        {
            // Every exception is caught and reported as a false return value.
            try
            {
                byte[] c = BinaryStorage.ToBytes(account);
                string path = Application.persistentDataPath + '/' + account.m_user_id + ".db";
                setkey(path);
                System.IO.File.WriteAllBytes(path, Crypto.Encrypt(c, key1, key2));
                return true;
            }
            catch { return false; }
        }
    }

}
