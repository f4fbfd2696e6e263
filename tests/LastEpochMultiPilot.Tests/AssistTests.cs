using System.IO.MemoryMappedFiles;
using System.Text;
using Bootstrap;
using LastEpochMultiPilot.Core;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class AssistTests
{
    /// <summary>
    /// Two unnamed 8192-byte maps, so no test shares memory with another test or a running game.
    /// </summary>
    private static SharedMemoryBridge Bridge() =>
        new(MemoryMappedFile.CreateNew(null, 8192), MemoryMappedFile.CreateNew(null, 8192));

    [Fact]
    public void UpgradeSkillsKeepsTheFirstSkillOfEachSlotFillsTheGapsAndChangesNothingOnASecondRun()
    {
        var first = new CombatSkill { Slot = 1 };
        var third = new CombatSkill { Slot = 3, Range = 4 };
        // The list has a null entry, a duplicate slot 3, slot 9 and slot 1 last. Upgrading must
        // order slots 1 to SkillCount and keep the first slot-3 object, the one with Range 4.
        var options = new CombatOptions { Skills = new() { null!, third, new CombatSkill { Slot = 3 }, new CombatSkill { Slot = 9 }, first } };
        options.UpgradeSkills();
        var upgraded = options.Skills.ToArray();
        Assert.Equal(Enumerable.Range(1, CombatOptions.SkillCount), upgraded.Select(skill => skill.Slot));
        Assert.Same(first, upgraded[0]);
        Assert.Same(third, upgraded[2]);
        // A second upgrade must yield an equal list.
        options.UpgradeSkills();
        Assert.Equal(upgraded, options.Skills);
    }

    [Fact]
    public void WriteAssistPutsEachSettingAtItsOffsetAndStampsTheBlock()
    {
        var combat = new CombatOptions { Enabled = false, PreferBehind = true, Radius = 12.5f };
        var skill = combat.Skills[2];
        skill.Enabled = false;
        skill.ManaPercent = true;
        skill.FromBehind = true;
        skill.Range = 7;
        skill.CooldownMilliseconds = 1500;
        skill.MinimumMana = 30;
        var interactions = new InteractionOptions { Enabled = true, Quests = false, Nemesis = true, Distance = 9 };
        var flasks = new FlaskOptions { SeekPotions = true, DodgeToPotions = true, HealthBelow = 40, MinimumFlasks = 2, MaximumDistance = 18 };
        using var bridge = Bridge();
        new SharedStateClient(bridge, 2, 0).WriteAssist(combat, interactions, flasks);
        var view = bridge.SharedView;
        // The stamp at 2048 must be nonzero after writing. Flag words are OR masks, for example 2
        // | 4 = 6.
        Assert.NotEqual(0ul, view.ReadUInt64(2048));
        Assert.Equal(2u | 4u, view.ReadUInt32(2056));
        Assert.Equal(12.5f, view.ReadSingle(2060));
        Assert.Equal(1u, view.ReadUInt32(2064));
        Assert.Equal(2u | 4u, view.ReadUInt32(2096));
        Assert.Equal(7f, view.ReadSingle(2100));
        // Cooldown is read as an int, while MinimumMana 30 is read back as the float 30.
        Assert.Equal(1500, view.ReadInt32(2104));
        Assert.Equal(30f, view.ReadSingle(2108));
        // The expected interactions mask is 1 | 2 | 4 | 8 | 64 | 128 = 207.
        Assert.Equal(1u | 2u | 4u | 8u | 64u | 128u, view.ReadUInt32(2144));
        Assert.Equal(9f, view.ReadSingle(2148));
        Assert.Equal(2u | 4u, view.ReadUInt32(2152));
        Assert.Equal(40, view.ReadInt32(2156));
        Assert.Equal(2, view.ReadInt32(2160));
        Assert.Equal(18f, view.ReadSingle(2164));
    }

    [Fact]
    public void ReadBossReadsTheGamesStateAndKeepsTheLineCountsInRange()
    {
        using var bridge = Bridge();
        var ack = bridge.AckView;
        // Strings go in as UTF-16 with no terminator. A new map is zero-filled, so the bytes after
        // each string stay zero.
        void Text(int offset, string text) { var bytes = Encoding.Unicode.GetBytes(text); ack.WriteArray(offset, bytes, 0, bytes.Length); }
        ack.Write(4096, 42ul);
        ack.Write(4104, 9);
        ack.Write(4108, 1);
        ack.Write(4112, 0);
        Text(4128, "now");
        Text(4256, "means");
        Text(4512, "phase");
        Text(4640, "earlier");
        Text(5280, "hazard");
        // Although 9 is among the count fields written above, History comes back with exactly five
        // entries and Hazards with only the one text set.
        var boss = new SharedStateClient(bridge, 1, 0).ReadBoss();
        Assert.Equal((42ul, "now", "means", "phase", 0), (boss.Stamp, boss.Current, boss.Meaning, boss.Phase, boss.CurrentHazard));
        Assert.Equal(5, boss.History.Length);
        Assert.Equal("earlier", boss.History[0]);
        Assert.Equal(new[] { "hazard" }, boss.Hazards);
    }
}
