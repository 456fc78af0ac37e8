/*
 * Tests the app's REST client against the test server. Each test boots a phone with the LORBELIA
 * profile, writes the server address and user ID into the app's Settings, resolves the client from
 * the phone's services and checks one call. Verify, ChangePassword and MobileUserRightsGet are
 * checked for their results, refusal messages and returned fields. A server error is checked to
 * reach the caller as an Exception carrying the server's message.
 */
using Lantano.LORBELIA;
using Lantano.LORBELIA.MAUI.Services;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;

namespace Lantano.Tests;

/// <summary>LORBELIA's REST client against the server stand-in, as the app joins it.</summary>
[Collection("apps")]
public class LorbeliaClientTests(ServerFixture server)
{
    /// <summary>
    /// The user ID the server returns for the seeded "admin" login, also passed as the user whose
    /// rights are read.
    /// </summary>
    const string AdminID = "a0000000-0000-0000-0000-000000000001";

    /// <summary>
    /// The settings are written through phone.Run before the client is resolved, so its calls go to
    /// the test server for this user. The empty default leaves no user set, as the Verify tests
    /// need.
    /// </summary>
    IFABSRestApiClient Client(Phone phone, string userID = "")
    {
        phone.Run(() => { Settings.ServiceSiteRest = server.Lorbelia; Settings.UserID = userID; });
        return phone.Services.GetRequiredService<IFABSRestApiClient>();
    }

    [Fact]
    public async Task Verify_WithTheFullRightsUser_ReturnsTheUser()
    {
        using var phone = Phones.Boot(AppProfile.Lorbelia);
        var result = await Client(phone).Verify(server.Lorbelia, "admin", "admin");
        Assert.True(result.Success);
        Assert.Equal(AdminID, result.UserID);
        Assert.Equal("en", result.LanguageCode);
    }

    [Fact]
    public async Task Verify_WithAWrongPassword_ReturnsTheServersRefusal()
    {
        using var phone = Phones.Boot(AppProfile.Lorbelia);
        var result = await Client(phone).Verify(server.Lorbelia, "admin", "wrong");
        Assert.False(result.Success);
        Assert.Equal("Wrong password.", result.Message);
    }

    [Fact]
    public async Task ChangePassword_ChangesIt_AndRefusesAWrongCurrentOne()
    {
        using var phone = Phones.Boot(AppProfile.Lorbelia);
        // ChangePassword takes no user argument, so the second seeded user is set through the
        // settings. The last step restores the old password so later logins with it still work.
        var client = Client(phone, "a0000000-0000-0000-0000-000000000002");
        Assert.False((await client.ChangePassword("nope", "x")).Success);
        Assert.True((await client.ChangePassword("single", "single2")).Success);
        Assert.True((await client.Verify(server.Lorbelia, "single", "single2")).Success);
        Assert.True((await client.ChangePassword("single2", "single")).Success);
    }

    [Fact]
    public async Task MobileUserRightsGet_ReturnsTheRightsThatTheMenuShows()
    {
        using var phone = Phones.Boot(AppProfile.Lorbelia);
        var rights = await Client(phone, AdminID).MobileUserRightsGet(AdminID);
        Assert.True(rights.HasRightClaimApprove && rights.HasRightMWProcessControl);
        Assert.Equal(19, rights.FormsCount);
    }

    [Fact]
    public async Task AServerError_ReachesTheCallerAsAnExceptionWithItsMessage()
    {
        using var phone = Phones.Boot(AppProfile.Lorbelia);
        // Guid.Empty's text is an ID that no seeded user has, so the server answers with an error
        // instead of rights.
        var unknown = Guid.Empty.ToString();
        var ex = await Assert.ThrowsAsync<Exception>(() => Client(phone, AdminID).MobileUserRightsGet(unknown));
        Assert.Equal($"Unknown user {unknown}.", ex.Message);
    }
}
