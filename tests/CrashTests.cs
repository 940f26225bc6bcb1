// Crash capture and restart: an uncaught exception is reported, the game reboots (a new project context,
// scene 0) and the boot tells the player with the restart popup; the report sent names the player by his own id, and
// the certificate check it sets for the process refuses a certificate for another name.
using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static OnScreen;

public class CrashTests : PlayerLoopTest
{
    [Fact]
    public void AnUncaughtExceptionRebootsAndTheBootShowsTheRestartPopup()
    {
        BootToFrontEnd();
        var before = ProjectContext.Instance;
        var id = Resolve<IAuthentication>().UserId;
        using var log = new LogCapture();
        SmartConsole.ExecuteLine("throw");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Boot", 5));
        Assert.NotSame(before, ProjectContext.Instance);
        Assert.True(RunUntil(() => Shows("Something Went Wrong"), 5));
        Assert.True(log.Has("\"user\":{\"id\":\"" + id + "\""), "the report does not name the player's id");
#pragma warning disable SYSLIB0014
        var certificateCheck = System.Net.ServicePointManager.ServerCertificateValidationCallback;
#pragma warning restore SYSLIB0014
        using var key = RSA.Create(2048);
        using var otherName = new CertificateRequest("CN=other.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        Assert.False(certificateCheck(null, otherName, new X509Chain(), SslPolicyErrors.RemoteCertificateNameMismatch), "the report's certificate check takes another name's certificate");
    }
}
