// Stand-in for the ERP back end that cannot be had: the members of LORBELIA's IFABSRestApiClient
// (Lantano.LORBELIA.MAUI/src/Services/IFABSRestApiClient.cs), served under /lorbelia. Add a member by adding a
// handler to Handlers; it reads its parameters with ctx.Arg/ctx.Str under their declared names.
namespace Lantano.Server;

public static class Lorbelia
{
    /// <summary>Member name → handler. The shared members are in Shared.cs.</summary>
    public static readonly Dictionary<string, Func<Ctx, Task<object?>>> Handlers = new(Shared.Handlers("lb_"))
    {
        ["Verify"] = Verify,
        ["ChangePassword"] = ChangePassword,
        ["CanGeneratePDF"] = CanGeneratePDF,
        ["MobileUserRightsGet"] = MobileUserRightsGet,
        ["IsDBConnected"] = IsDBConnected,
        ["LogMessage"] = LogMessage,
        ["StatusGetRecordsByEntity"] = StatusGetRecordsByEntity,
        ["StatusGetRecordsByEntityWithRights"] = StatusGetRecordsByEntityWithRights,
    };

    /// <summary>
    /// Every member needs the configured Basic pair (BaseAuthUser/BaseAuthPass). The caller is the
    /// user of X-User-ID; an empty X-User-ID means nobody is logged in.
    /// </summary>
    public static async Task Authenticate(Ctx ctx)
    {
        string user = ctx.Config["BaseAuthUser"] ?? "BASE_AUTH_USER_PLACEHOLDER";
        string pass = ctx.Config["BaseAuthPass"] ?? "BASE_AUTH_PASS_PLACEHOLDER";
        if (ctx.BasicAuth() != (user, pass)) throw new AuthException("Wrong Basic authorization.");

        string? id = ctx.Header("X-User-ID");
        if (string.IsNullOrEmpty(id)) return;
        ctx.UserLogin = await ctx.Scalar("SELECT login FROM lb_user WHERE id = $id", ("$id", id)) as string
            ?? throw new AuthException($"Unknown user {id}.");
        ctx.UserId = id;
    }

    /// <summary>A locked user may log in; the menu's CheckIfUserIsLocked stops them.</summary>
    static async Task<object?> Verify(Ctx ctx)
    {
        var u = await ctx.Row(
            "SELECT u.id, u.login, u.password, u.name, l.id AS lang_id, l.code AS lang_code, l.name AS lang_name " +
            "FROM lb_user u JOIN lb_lang l ON l.id = u.lang_id WHERE u.login = $login",
            ("$login", ctx.Str("userLogin")));
        if (u == null) return new { Success = false, Message = "Unknown user login." };
        if ((string)u["password"]! != ctx.Str("userPassword")) return new { Success = false, Message = "Wrong password." };
        return new
        {
            Success = true,
            Message = (string?)null,
            UserName = u["name"],
            UserID = u["id"],
            UserLogin = u["login"],
            Language = u["lang_name"],
            LanguageID = u["lang_id"],
            LanguageCode = u["lang_code"],
        };
    }

    static async Task<object?> ChangePassword(Ctx ctx)
    {
        string id = ctx.RequireUser();
        string? newPassword = ctx.Str("newPassword");
        object? current = await ctx.Scalar("SELECT password FROM lb_user WHERE id = $id", ("$id", id));
        if (current as string != ctx.Str("oldPassword")) return new { Success = false, Message = "The current password is wrong." };
        if (string.IsNullOrEmpty(newPassword)) return new { Success = false, Message = "The new password must not be empty." };
        await ctx.Exec("UPDATE lb_user SET password = $password WHERE id = $id", ("$password", newPassword), ("$id", id));
        return new { Success = true, Message = (string?)null };
    }

    static async Task<object?> CanGeneratePDF(Ctx ctx)
    {
        object? can = await ctx.Scalar("SELECT can_generate_pdf FROM lb_user WHERE id = $id", ("$id", ctx.RequireUser()));
        return Convert.ToInt64(can) != 0;
    }

    /// <summary>
    /// The lb_user_right row of userID: HasRight* columns as bools, the counts as ints; the approval
    /// counts are those of the approvals waiting for the user.
    /// </summary>
    static async Task<object?> MobileUserRightsGet(Ctx ctx)
    {
        string? userId = ctx.Str("userID");
        var row = await ctx.Row("SELECT * FROM lb_user_right WHERE user_id = $id", ("$id", userId))
            ?? throw new DomainException($"Unknown user {userId}.");
        var rights = new Dictionary<string, object>();
        foreach (var (name, value) in row)
        {
            if (name == "user_id") continue;
            rights[name] = name.StartsWith("HasRight") ? Convert.ToInt64(value) != 0 : Convert.ToInt32(value);
        }
        await LorbeliaApprovals.SetPendingCounts(ctx, userId, rights);
        return rights;
    }

    static async Task<object?> IsDBConnected(Ctx ctx) => Convert.ToInt64(await ctx.Scalar("SELECT 1")) == 1;

    /// <summary>The lb_status rows of the entity as GuidRecords, by sort (useSortColumn, default true) or by name.</summary>
    static async Task<object?> StatusGetRecordsByEntity(Ctx ctx)
    {
        string order = ctx.Arg<bool?>("useSortColumn") ?? true ? "sort, name" : "name";
        return await ctx.Rows($"SELECT id AS ID, name AS Name, sort AS Sort FROM lb_status WHERE entity = $entity ORDER BY {order}",
            ("$entity", ctx.Arg<int>("entity")));
    }

    /// <summary>As StatusGetRecordsByEntity, without the restricted statuses that the caller has no right to
    /// (the current status currStatusID stays in).</summary>
    static async Task<object?> StatusGetRecordsByEntityWithRights(Ctx ctx)
    {
        string order = ctx.Arg<bool?>("useSortColumn") ?? true ? "sort, name" : "name";
        return await ctx.Rows(
            "SELECT id AS ID, name AS Name, sort AS Sort FROM lb_status WHERE entity = $entity AND (restricted = 0 OR id = $current " +
            $"OR id IN (SELECT status_id FROM lb_status_right WHERE user_id = $user)) ORDER BY {order}",
            ("$entity", ctx.Arg<int>("entity")), ("$current", ctx.Str("currStatusID")), ("$user", ctx.RequireUser()));
    }

    static async Task<object?> LogMessage(Ctx ctx)
    {
        await ctx.Exec("INSERT INTO lb_message_log (user_id, message, logged_at) VALUES ($user, $message, $now)",
            ("$user", ctx.UserId), ("$message", ctx.Str("message")), ("$now", Ctx.Now()));
        return Ctx.NoBody;
    }
}
