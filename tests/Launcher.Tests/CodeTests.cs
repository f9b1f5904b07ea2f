/*
 * Checks Launcher.Inst's Encrypt/Decrypt round trip, LuaDecrypt on the "163.@LUAHEAD" header, and
 * SdkU3dCallbackInternal passing each SendMessage on to the static OnSdkCallBack. Parallel runs
 * are off because the tests share static state such as GameObject.s_Scene.
 */
using System.Linq;
using System.Text;
using NtUniSdk.Unity3d;
using PRIBETRO.Engine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CodeTests
{
    [Fact]
    public void J8_EncryptedCodeDecryptsBack()
    {
        byte[] code = Encoding.UTF8.GetBytes("print('launch')");
        // Encrypt gets a copy, so code keeps the plain bytes whether or not Encrypt writes into
        // its argument.
        byte[] encrypted = Launcher.Inst.Encrypt((byte[])code.Clone());
        Assert.NotEqual(code, encrypted);
        Assert.Equal(code, Launcher.Inst.Decrypt(encrypted));
    }

    [Fact]
    public void J8_LuaDecryptStripsTheHeaderOnlyWhereItStands()
    {
        byte[] head = Encoding.UTF8.GetBytes("163.@LUAHEAD");
        // Worked: the header is 12 bytes and "return 42" is 9, so the body is encrypted as a
        // 21-byte input and then cut back to 9.
        byte[] code = Encoding.UTF8.GetBytes("return 42");
        // The key follows the whole file's length, header included: encrypt a body of that length.
        byte[] body = Launcher.Inst.Encrypt(code.Concat(new byte[head.Length]).ToArray()).Take(code.Length).ToArray();
        Assert.Equal(code, Launcher.Inst.LuaDecrypt(head.Concat(body).ToArray()));

        byte[] plain = Encoding.UTF8.GetBytes("163.@LUAHEAX return 42");
        // Assert.Same: with one header byte changed, LuaDecrypt returns the very array it got, and
        // so it does for a file shorter than the header.
        Assert.Same(plain, Launcher.Inst.LuaDecrypt(plain));
        byte[] shortFile = Encoding.UTF8.GetBytes("163.");
        Assert.Same(shortFile, Launcher.Inst.LuaDecrypt(shortFile));
    }

    [Fact]
    public void J10_EverySdkMessageReachesSubscribers()
    {
        var sdk = new GameObject("SdkCallback");
        sdk.AddComponent<SdkU3dCallbackInternal>();
        var received = new System.Collections.Generic.List<string>();
        SdkU3dCallbackInternal.OnSdkCallBack = received.Add;
        string init = "{\"callbackType\":\"OnFinishInit\",\"code\":0,\"data\":\"ok\"}";
        string login = "{\"callbackType\":\"OnLoginDone\",\"code\":1,\"data\":{\"user\":\"a\"}}";
        sdk.SendMessage("OnSdkMsgCallback", init);
        sdk.SendMessage("OnSdkMsgCallback", login);
        Assert.Equal(new[] { init, login }, received);
        Assert.Same(sdk.GetComponent<SdkU3dCallbackInternal>(), SdkU3dCallbackInternal.GetInstance());
        Object.Destroy(sdk);
    }
}
