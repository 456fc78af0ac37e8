// Stand-in for the ERP back end that cannot be had: the members of PELREVO's IKCCLRestApiClient
// (Lantano.PELREVO.Mobile/src/Services/Check.cs), served under /pelrevo. Add a member by adding a handler to
// Handlers; it reads its parameters with ctx.Arg/ctx.Str under their declared names.
using System.Globalization;

namespace Lantano.Server;

public static class Pelrevo
{
    /// <summary>Member name → handler. The shared members are in Shared.cs.</summary>
    public static readonly Dictionary<string, Func<Ctx, Task<object?>>> Handlers = new(Shared.Handlers("pv_"))
    {
        ["Verify"] = Verify,
        ["LoginByBarcode"] = LoginByBarcode,
        ["UserRightsGetList"] = UserRightsGetList,
        ["GetLastForcedLogoutDate"] = GetLastForcedLogoutDate,
        ["ForceUsersLogout"] = ForceUsersLogout,
    };

    static readonly HashSet<string> Open = ["Verify", "LoginByBarcode", "APIStatusGet"];

    /// <summary>The Basic user is Cryptography.Encrypt(login); the login must exist.</summary>
    public static async Task Authenticate(Ctx ctx)
    {
        if (Open.Contains(ctx.Member)) return;
        string login;
        try { login = Cryptography.Decrypt(ctx.BasicAuth().User); }
        catch (Exception) { throw new AuthException("Wrong Basic authorization."); }
        var u = await ctx.Row("SELECT id, login FROM pv_user WHERE login = $login", ("$login", login))
            ?? throw new AuthException($"Unknown user {login}.");
        ctx.UserId = (string)u["id"]!;
        ctx.UserLogin = (string)u["login"]!;
    }

    const string UserSelect =
        "SELECT u.id, u.login, u.password, u.name, u.is_foreman, u.is_locked, u.mobile_access, l.id AS lang_id, l.code AS lang_code " +
        "FROM pv_user u JOIN pv_lang l ON l.id = u.lang_id ";

    static async Task<object?> Verify(Ctx ctx)
    {
        string? site = ctx.Str("serviceSite");
        var u = await ctx.Row(UserSelect + "WHERE u.login = $login", ("$login", ctx.Str("userLogin")));
        if (u == null) return new { Success = false, Message = "Unknown", ServiceSite = site };
        if ((string)u["password"]! != ctx.Str("userPassword"))
            return new { Success = false, Message = "Password", UserLogin = u["login"], ServiceSite = site };
        return LoginResult(u, site);
    }

    /// <summary>An unknown barcode answers UserLogin null (the client shows "user not found").</summary>
    static async Task<object?> LoginByBarcode(Ctx ctx)
    {
        string? site = ctx.Str("serviceSite");
        var u = await ctx.Row(UserSelect + "WHERE u.barcode = $barcode", ("$barcode", ctx.Str("barcode")));
        if (u == null) return new { Success = false, Message = "Unknown", ServiceSite = site };
        return LoginResult(u, site);
    }

    static object LoginResult(Dictionary<string, object?> u, string? site)
    {
        string? refusal = Convert.ToInt64(u["is_locked"]) != 0 ? "Locked"
            : Convert.ToInt64(u["mobile_access"]) == 0 ? "Security"
            : null;
        if (refusal != null) return new { Success = false, Message = refusal, UserLogin = u["login"], ServiceSite = site };
        return new
        {
            Success = true,
            Message = (string?)null,
            UserName = u["name"],
            UserID = u["id"],
            UserLogin = u["login"],
            LanguageID = u["lang_id"],
            LanguageCode = u["lang_code"],
            IsForeman = Convert.ToInt64(u["is_foreman"]) != 0,
            ServiceSite = site,
        };
    }

    static async Task<object?> UserRightsGetList(Ctx ctx)
    {
        var rows = await ctx.Rows("SELECT right_name FROM pv_user_right WHERE user_id = $id ORDER BY right_name", ("$id", ctx.RequireUser()));
        return rows.Select(r => (string)r["right_name"]!).ToList();
    }

    static async Task<object?> GetLastForcedLogoutDate(Ctx ctx)
    {
        object? value = await ctx.Scalar("SELECT value FROM pv_setting WHERE name = $name", ("$name", "LastForcedLogout"));
        return value == null ? null : DateTime.Parse((string)value, CultureInfo.InvariantCulture);
    }

    /// <summary>Records now as the last forced logout; only a foreman may.</summary>
    static async Task<object?> ForceUsersLogout(Ctx ctx)
    {
        object? foreman = await ctx.Scalar("SELECT is_foreman FROM pv_user WHERE id = $id", ("$id", ctx.RequireUser()));
        if (Convert.ToInt64(foreman) == 0) throw new DomainException("Only a foreman may log out all users.");
        await ctx.Exec("INSERT OR REPLACE INTO pv_setting (name, value) VALUES ($name, $now)", ("$name", "LastForcedLogout"), ("$now", Ctx.Now()));
        return Ctx.NoBody;
    }
}
