/*
 * Tests a registry key wrapper on real HKEY_CURRENT_USER subkeys. The wrapper should answer
 * lookups from values present when it was built, fall back to defaults otherwise, and close the
 * wrapped key on disposal.
 */
using System;
using Dazzle.Logger;
using Microsoft.Win32;
using Xunit;

public class CachedRegistryKeyTests
{
    // Runs test on a fresh subkey of HKEY_CURRENT_USER, deleted afterwards.
    static void With(string name, Action<RegistryKey> test)
    {
        try { test(Registry.CurrentUser.CreateSubKey(name)); }
        finally { Registry.CurrentUser.DeleteSubKeyTree(name); }
    }

    [Fact]
    public void Read() => With("CrkRead", k =>
    {
        // The stored name has spaces and mixed case, so the test expects lookups to ignore case
        // and surrounding spaces.
        k.SetValue(" Level ", 3);
        k.SetValue("Path", "p");
        using (var c = new CachedRegistryKey(k))
        {
            Assert.Equal(3, c.GetValue("level", 0));
            Assert.Equal("p", c.GetValue("PATH", null));
            Assert.Contains(k.Name, c.ToString());
        }
    });

    [Fact]
    public void Default() => With("CrkDefault", k =>
    {
        var c = new CachedRegistryKey(k);
        // Written after the wrapper is built, so the expected 7 shows later writes are not seen.
        k.SetValue("Late", 1);
        Assert.Equal(7, c.GetValue("Missing", 7));
        Assert.Equal(7, c.GetValue("Late", 7));
        Assert.Equal(7, new CachedRegistryKey(null).GetValue("Late", 7));
        // A null or already closed key should also yield defaults.
        k.Close();
        Assert.Equal(7, new CachedRegistryKey(k).GetValue("Late", 7));
    });

    [Fact]
    public void Release() => With("CrkRelease", k =>
    {
        k.SetValue("a", 1);
        var c = new CachedRegistryKey(k);
        c.Dispose();
        // Disposing the wrapper is expected to close the wrapped key.
        Assert.Throws<ObjectDisposedException>(() => k.GetValueNames());
        // After disposal, lookups return the default, and a second Dispose must not throw.
        Assert.Equal(2, c.GetValue("a", 2));
        c.Dispose();
    });
}
