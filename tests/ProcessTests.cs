/*
 * Launches the built game as a separate dotnet process in a throwaway temp folder, feeds it a
 * script of commands on standard input and checks the text it prints. RunExample seeds the folder
 * with a prefs file, removes two environment variables so the child sees neither, and returns all
 * the output written before the process exits.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class ProcessTests
{
    /// <summary>
    /// Runs the example as the README starts it, in a fresh folder and with the given settings.
    /// </summary>
    static string RunExample(string input, string prefs)
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-run-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "PlayerPrefs.prefs"), prefs);
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"");
        start.WorkingDirectory = folder;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        // Removing these keeps any remote config or prefs path set in the test runner's own
        // environment from reaching the child process.
        start.Environment.Remove("REMOTE_CONFIG_FILE");
        start.Environment.Remove("PLAYER_PREFS_FILE");
        using (Process p = Process.Start(start))
        {
            p.StandardInput.Write(input);
            // Closing input marks the end of the script; ReadToEnd below only returns once the
            // process stops writing.
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Directory.Delete(folder, true);
            return output;
        }
    }

    [Fact]
    public void WithoutTheRemoteConfigFileLoadingOpensTheStartScreenAfterThreeSecondsWithTheDefaults()
    {
        // Waits of 2.9 and then 0.2 seconds fall on either side of the three-second mark, so the
        // first look should still show Main and the second Start; the prefs line sets the next
        // level to 6.
        string output = RunExample("wait 2.9\nlook\nwait 0.2\nlook\nquit\n", "GameDataManager.NextLevel\t6\n");
        int main = output.IndexOf("scene: Main");
        int start = output.IndexOf("scene: Start");
        Assert.True(main >= 0 && start > main, output);
        Assert.Contains("Fetch failed", output);
        Assert.Contains("RemoteConfigInit Timeout", output);
        Assert.DoesNotContain("banner shown", output);
        Assert.Contains("text: Canvas/LevelsButton/Text = 关卡", output);
    }
}
