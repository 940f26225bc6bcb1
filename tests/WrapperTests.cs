// Job 46, Unity API wrappers: the project context binds every interface DiUtilities maps to its Di class, and the
// game's consumers work through them (PersistentDataManager's files go through IFile).
using System.IO;
using UniRx;
using Xunit;
using Zenject;

public class WrapperTests : PlayerLoopTest
{
    [Fact]
    public void EachWrapperResolvesToItsDiClassAndServesItsConsumer()
    {
        Boot();
        Assert.True(RunUntil(() => ProjectContext.HasInstance, 1));
        var map = new DiUtilities();
        foreach (var wrapper in map.Interfaces)
        {
            Assert.IsType(map.GetClassForInterface(wrapper), ProjectContext.Instance.Container.Resolve(wrapper));
        }

        var files = Resolve<IPersistentDataManager>();
        files.WriteAllText("Notes/note.txt", "kept");
        Assert.Equal("kept", File.ReadAllText(Path.Combine(Root, "data", "Notes", "note.txt")));
        string read = null;
        files.Read("Notes/note.txt").Subscribe(text => read = text);
        Assert.True(RunUntil(() => read != null, 2));
        Assert.Equal("kept", read);
    }
}
