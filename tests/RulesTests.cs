/*
 * Checks two lookup rules on bare components that need no scene. SYS.sGetServices turns a letter
 * or an armament id into a service name. AIOperation.GDPadd turns a policy share into growth, and
 * GUIPolicy.RatioConvertToAdd turns the same share into its signed label.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void ServicesFromLetterOrArmamentId()
    {
        SYS sys = new GameObject().AddComponent<SYS>();
        // With id 0 the letter decides, and an unknown letter such as X gives a single space.
        Assert.Equal(new[] { "Army", "Armor", "Forces", "Navy", "Submarine", "Transport", " " },
            new[] { "A", "R", "F", "N", "S", "T", "X" }.Select(s => sys.sGetServices(0, s)));
        // A nonzero id overrides the letter. The pairs 5/6, 10/11 and 25/26 pin the band edges,
        // and a negative id falls back to Army.
        Assert.Equal(new[] { "Army", "Army", "Armor", "Armor", "Forces", "Navy", "Submarine", "Submarine", "Transport", "Army" },
            new[] { 1, 5, 6, 10, 11, 16, 21, 25, 26, -3 }.Select(t => sys.sGetServices(t, "A")));
    }

    [Fact]
    public void PolicySharesGiveGrowthAndItsText()
    {
        AIOperation ai = new GameObject().AddComponent<AIOperation>();
        GUIPolicy policy = new GameObject().AddComponent<GUIPolicy>();
        int[] shares = { 0, 10, 20, 30, 40, 15, 50 };
        // Multiples of ten map in steps: 0 gives -1 and 40 gives +3. Off-step 15 and over-range 50
        // give 0 growth and empty text.
        Assert.Equal(new[] { -1, 0, 1, 2, 3, 0, 0 }, shares.Select(ai.GDPadd));
        Assert.Equal(new[] { "-1", "+0", "+1", "+2", "+3", "", "" }, shares.Select(policy.RatioConvertToAdd));
    }
}
