// Stand-in for the ERP back end that cannot be had: the members that LORBELIA and PELREVO share
// (same names, same meaning), each working on its app's tables ("lb_" or "pv_" prefix).
namespace Lantano.Server;

public static class Shared
{
    public static Dictionary<string, Func<Ctx, Task<object?>>> Handlers(string p) => new()
    {
        ["APIStatusGet"] = async ctx => true,
        ["CheckAccessibility"] = ctx => CheckAccessibility(ctx, p),
        ["CheckIfUserIsLocked"] = ctx => CheckIfUserIsLocked(ctx, p),
        ["LogApplicationVersion"] = ctx => LogApplicationVersion(ctx, p),
        ["NotificationTokenExistsInDB"] = ctx => NotificationTokenExistsInDB(ctx, p),
        ["NotificationAddToken"] = ctx => NotificationAddToken(ctx, p),
        ["NotificationDeleteToken"] = ctx => NotificationDeleteToken(ctx, p),
        ["NotificationRefreshToken"] = ctx => NotificationRefreshToken(ctx, p),
    };

    /// <summary>Fails while the setting IsBusy is '1'.</summary>
    static async Task<object?> CheckAccessibility(Ctx ctx, string p)
    {
        object? busy = await ctx.Scalar($"SELECT value FROM {p}setting WHERE name = $name", ("$name", "IsBusy"));
        if (busy as string == "1") throw new DomainException("The server is busy. Try again later.");
        return Ctx.NoBody;
    }

    static async Task<object?> CheckIfUserIsLocked(Ctx ctx, string p)
    {
        object? locked = await ctx.Scalar($"SELECT is_locked FROM {p}user WHERE id = $id", ("$id", ctx.RequireUser()));
        return Convert.ToInt64(locked) != 0;
    }

    /// <summary>Logs the body's "version" (may be missing) for the caller.</summary>
    static async Task<object?> LogApplicationVersion(Ctx ctx, string p)
    {
        await ctx.Exec($"INSERT INTO {p}app_version_log (user_id, version, logged_at) VALUES ($user, $version, $now)",
            ("$user", ctx.UserId), ("$version", ctx.Str("version")), ("$now", Ctx.Now()));
        return Ctx.NoBody;
    }

    // The device token comes in the body as "token" (the previous one as "oldToken"). A token
    // belongs to one user at a time; an empty token is ignored.

    static async Task<object?> NotificationTokenExistsInDB(Ctx ctx, string p)
    {
        string? token = ctx.Str("token");
        if (ctx.UserId == null || string.IsNullOrEmpty(token)) return false;
        object? count = await ctx.Scalar($"SELECT COUNT(*) FROM {p}notification_token WHERE user_id = $user AND token = $token",
            ("$user", ctx.UserId), ("$token", token));
        return Convert.ToInt64(count) > 0;
    }

    static async Task<object?> NotificationAddToken(Ctx ctx, string p)
    {
        string user = ctx.RequireUser();
        string? token = ctx.Str("token");
        if (string.IsNullOrEmpty(token)) return Ctx.NoBody;
        await ctx.Exec($"DELETE FROM {p}notification_token WHERE token = $token", ("$token", token));
        await ctx.Exec($"INSERT INTO {p}notification_token (user_id, token) VALUES ($user, $token)", ("$user", user), ("$token", token));
        return Ctx.NoBody;
    }

    /// <summary>Removes the device's token whoever it was stored for (called before a login).</summary>
    static async Task<object?> NotificationDeleteToken(Ctx ctx, string p)
    {
        string? token = ctx.Str("token");
        if (string.IsNullOrEmpty(token)) return Ctx.NoBody;
        await ctx.Exec($"DELETE FROM {p}notification_token WHERE token = $token", ("$token", token));
        return Ctx.NoBody;
    }

    /// <summary>Replaces oldToken by token for the user who had it, else for the caller.</summary>
    static async Task<object?> NotificationRefreshToken(Ctx ctx, string p)
    {
        string? token = ctx.Str("token");
        string? oldToken = ctx.Str("oldToken");
        if (string.IsNullOrEmpty(token)) return Ctx.NoBody;
        object? owner = await ctx.Scalar($"SELECT user_id FROM {p}notification_token WHERE token = $old", ("$old", oldToken)) ?? ctx.UserId;
        if (owner == null) return Ctx.NoBody;
        await ctx.Exec($"DELETE FROM {p}notification_token WHERE token = $old OR token = $token", ("$old", oldToken), ("$token", token));
        await ctx.Exec($"INSERT INTO {p}notification_token (user_id, token) VALUES ($user, $token)", ("$user", owner), ("$token", token));
        return Ctx.NoBody;
    }
}
