// Unity API wrappers: the project context binds the interfaces DiUtilities maps to their Di classes, and the game's
// consumers work through them (PersistentDataManager's files go through IFile).
using System.IO;
using UniRx;
using Xunit;
using Zenject;

public class WrapperTests : PlayerLoopTest
{
    [Fact]
    public void PersistentDataGoesThroughTheFileWrapper()
    {
        Boot();
        Assert.True(RunUntil(() => ProjectContext.HasInstance, 1));
        var files = Resolve<IPersistentDataManager>();
        files.WriteAllText("Notes/note.txt", "kept");
        Assert.Equal("kept", File.ReadAllText(Path.Combine(Root, "data", "Notes", "note.txt")));
        string read = null;
        files.Read("Notes/note.txt").Subscribe(text => read = text);
        Assert.True(RunUntil(() => read != null, 2));
        Assert.Equal("kept", read);
    }
}
