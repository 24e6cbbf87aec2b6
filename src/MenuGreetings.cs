/*
 * Cycles credit text through a set of UIText lines one paragraph at a time: each paragraph fades
 * in, holds, fades out, and then the next one starts, wrapping back to the first after the last.
 * Awake splits the flat c_messages array into paragraphs at each ">>" entry. Update calls step_do
 * every frame while the "Credits Menu" item is enabled. step_do advances the en_step sequence
 * through step_change and step_enter, and the charge step fills the lines through arrange_display.
 * Disabling that item resets the cycle through Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuGreetings : MonoBehaviour
{
    /// <summary>
    /// Display slots where each paragraph is centred, so no paragraph may hold more entries than
    /// there are slots.
    /// </summary>
    public UIText[] m_lines;
    int m_paragraph;
    en_step m_step;
    float m_time_limit;
    float m_time;
    /// <summary>
    /// Each "&gt;&gt;" ends one paragraph and is never displayed itself; blank and single-space
    /// entries act as spacer lines.
    /// </summary>
    string[] c_messages =
    {
        " ",
        string.Empty,
        "DEVELOPED BY",
        "LANDARIX STUDIO",
        " ", " ", " ", " ",
        ">>",
        "GM / EXECUTIVE PRODUCER",
        "ALEX MARTIN",
        "GAME DESIGNER",
        "SAM BERNARD",
        "GAME PROGRAMMER",
        "LEO DUBOIS",
        "GAME PROGRAMMER",
        "MAX LAURENT",
        ">>",
        "ADDITIONAL TOOL PROGRAMMER",
        "NOAH PETIT",
        "ART DIRECTOR",
        "HUGO MOREAU",
        "3D ARTIST",
        "PAUL GIRARD",
        "2D/3D ARTIST",
        "HUGO MOREAU",
        ">>",
        "2D ARTIST",
        "EMMA ROUX",
        "MUSIC & SOUNDS",
        "TOM FAURE",
        "CO FOUNDER",
        "MAX LAURENT",
        "CO FOUNDER",
        "LUC BLANC",
        ">>",
        "THANKS",
        "PAPAYA MOBILE",
        " ",
        "JOHN SMITH",
        " ",
        "JANE DOE",
        " ",
        "SAMPLE STUDIO",
        ">>",
        "THANKS",
        "RENE GARNIER",
        " ",
        "YVES LEROY",
        " ",
        "OMAR HADDAD",
        " ",
        "KEVIN MOREL"
    };

    List<List<string>> messages = new List<List<string>>();

    void Awake()
    {
        List<string> current = new List<string>();
        foreach (string s in c_messages)
        {
            if (s == ">>")
            {
                messages.Add(current);
                current = new List<string>();
            }
            else
            {
                current.Add(s);
            }
        }
        // The last paragraph has no trailing ">>", so it is added after the loop.
        messages.Add(current);
    }

    /// <summary>
    /// The declared order is the run order: step_change adds one to move on, and from next it jumps
    /// back to charge, so none is only passed on the first cycle.
    /// </summary>
    enum en_step {
        none,
        charge,
        fadein,
        display,
        fadeout,
        next
    }

    public float m_FadeTime = 1f;
    public float m_DisplayTime = 1f;

    /// <summary>
    /// Update also calls this whenever the credits item is disabled, so each reopening starts again
    /// from the first paragraph.
    /// </summary>
    void Start()
    {
        m_paragraph = 0;
        m_step = en_step.none;
        m_time_limit = 0.0f;
        m_time = 0.0f;
    }

    void step_change()
    {
        if (m_step == en_step.next)
        {
            m_step = en_step.charge;
        }
        else
        {
            m_step = m_step + 1;
        }
        // Resetting the timer here makes each step's duration count from its own start.
        m_time = 0.0f;
        step_enter();
    }

    /// <summary>
    /// Sets the limit for the step just entered; charge and next get zero, so step_do leaves them
    /// on the following frame.
    /// </summary>
    void step_enter()
    {
        switch (m_step) {
            case en_step.charge:
                arrange_display();
                m_time_limit = 0.0f;
                break;
            case en_step.fadein:
                m_time_limit = m_FadeTime;
                break;
            case en_step.display:
                m_time_limit = m_DisplayTime;
                break;
            case en_step.fadeout:
                m_time_limit = m_FadeTime;
                break;
            case en_step.next:
                m_time_limit = 0f;
                // Wrapping after the last paragraph makes the credits loop for as long as the menu
                // stays enabled.
                m_paragraph++;
                if (m_paragraph >= messages.Count)
                {
                    m_paragraph = 0;
                }
                break;
        }

    }

    void step_do()
    {
        // Progress stays 0 for zero-length steps, which avoids dividing by zero; with m_FadeTime 1
        // and m_time 0.25, alpha is 0.25 during fade-in and 0.75 during fade-out.
        float progress = 0;
        if (m_time_limit > 0.0f)
        {
            progress = m_time / m_time_limit;
        }
        switch (m_step)
        {
            case en_step.charge:
                break;
            case en_step.fadein:
                foreach (UIText l in m_lines)
                {
                    l.m_color.a = progress;
                }
                break;
            case en_step.display:
                break;
            case en_step.fadeout:
                foreach (UIText l in m_lines)
                {
                    l.m_color.a = 1 - progress;
                }
                break;
            case en_step.next:
                break;
        }

        // Time is added after alpha is set, and a step ends only once the time passes its limit,
        // so a zero-limit step lasts exactly one call.
        m_time += UI.DeltaTime;
        if (m_time > m_time_limit)
        {
            step_change();
        }
    }

    void Update()
    {
        if (!UI.Item("Credits Menu").enabled)
        {
            Start();
            return;
        }
        // A released back button leaves the credits before any step runs this frame.
        foreach (UIBaseItem item in GetComponent<UIRootItem>().m_released)
        {
            if (item.name == "BackButton")
            {
                UI.GoBack(this);
                return;
            }
        }

        step_do();
    }

    void arrange_display()
    {
        List<string> liste = messages[m_paragraph];
        foreach (UIText l in m_lines)
        {
            l.m_text = string.Empty;
        }

        // Both colours start fully transparent so the fade-in step reveals the text; slots this
        // paragraph doesn't use keep empty text.
        Color colorA = new Color(0x6E / (float)0xff, 0x2C / (float)0xff, 0x05 / (float)0xff, 0.0f);
        Color colorB = new Color(0, 0, 0, 0);
        Color color = colorA;
        // Centres the block: with 8 slots and 4 entries, the first entry goes to slot 2.
        int line = (m_lines.Length - liste.Count) / 2;
        // num starts odd, so the first entry gets colorA, the second colorB, the third colorA, and
        // so on.
        int num = 3;
        foreach (string m in liste)
        {
            m_lines[line].m_text = m;
            m_lines[line].m_color = color;
            if (num % 2 == 0)
            {
                color = colorA;
            }
            else
            {
                color = colorB;
            }
            line++;
            num++;
        }
    }

}
