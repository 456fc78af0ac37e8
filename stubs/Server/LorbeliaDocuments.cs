// Stand-in for the ERP back end that cannot be had: LORBELIA's documents (DMS) - the files of a parent
// and of a claim, downloads and uploads in 64 KiB chunks as PROTOCOL.md describes, the JPG quality that
// pictures need, and the server's status of the app's background tasks. Tables: sql/70_documents.sql.
namespace Lantano.Server;

public static class LorbeliaDocuments
{
    const int ChunkSize = 64 * 1024;

    const string FileSelect =
        "SELECT f.id AS ID, f.parent_id AS ParentID, f.parent AS Parent, f.group_id AS GroupID, g.name AS \"Group\", f.name AS Name, " +
        "f.file_name AS FileName, f.file_ext AS FileExt, length(f.data) AS FileSize FROM lb_dms_file f " +
        "LEFT JOIN lb_dms_group g ON g.id = f.group_id ";

    record Chunk(Guid FileID, string? Buffer, long StartAt);

    record Attachment(string? Name, string? FileName, string? FileExt);

    record TaskStatus(Guid ID, int Status, string? StatusMsg);

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        h["DMSLoadFilesByParentID"] = async ctx => Saved(await ctx.Rows(FileSelect + "WHERE f.parent_id = $parent ORDER BY f.file_name",
            ("$parent", ctx.Str("parentID"))));
        // The claim's own files and those of its parts (the claim's documents in lb_ec_document, sql/30_claims.sql).
        h["DMSLoadFilesForClaim"] = async ctx => Saved(await ctx.Rows(FileSelect +
            "WHERE f.parent_id = $claim OR f.id IN (SELECT id FROM lb_ec_document WHERE claim_id = $claim) ORDER BY f.parent, f.file_name",
            ("$claim", ctx.Str("parentID"))));
        h["DMSGetExistedAttachmentsForParent"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, file_name || '.' || file_ext AS Name FROM lb_dms_file WHERE parent_id = $parent ORDER BY file_name",
            ("$parent", ctx.Str("parentID")));
        h["GetRequiredJPGQuality"] = async ctx =>
            Convert.ToInt32(await ctx.Scalar("SELECT value FROM lb_dms_setting WHERE name = 'JPGQuality'") ?? 100L);

        // Download: the length first, then the chunks from startAt.
        h["DMSFileGet"] = async ctx => await ctx.Scalar("SELECT length(data) FROM lb_dms_file WHERE id = $id", ("$id", ctx.Str("dmsFileID")))
            ?? throw new DomainException("The file does not exist.");
        h["DMSFileGetChunk"] = DMSFileGetChunk;

        // Upload: the chunks under the file's ID, then the file's description files them.
        h["FileChunkSave"] = FileChunkSave;
        h["SaveFileToDMS"] = SaveFileToDMS;

        // Every task is done when its upload ends, so each is finished.
        h["BackgroundTasksGetStatus"] = ctx => Task.FromResult<object?>((ctx.Arg<List<TaskStatus>>("taskStatuses") ?? [])
            .Select(t => new TaskStatus(t.ID, 4, null)).ToList());
    }

    /// <summary>The files listed are on the server, so each is saved.</summary>
    static List<Dictionary<string, object?>> Saved(List<Dictionary<string, object?>> rows)
    {
        foreach (var row in rows)
            row["AlreadySaved"] = true;
        return rows;
    }

    static async Task<object?> DMSFileGetChunk(Ctx ctx)
    {
        string? id = ctx.Str("fileID");
        long startAt = ctx.Arg<long>("startAt");
        var data = await ctx.Scalar("SELECT substr(data, $start + 1, $length) FROM lb_dms_file WHERE id = $id",
            ("$id", id), ("$start", startAt), ("$length", ChunkSize)) as byte[]
            ?? throw new DomainException("The file does not exist.");
        return new Chunk(Guid.Parse(id!), Convert.ToBase64String(data), startAt);
    }

    /// <summary>A chunk at 0 starts the file anew.</summary>
    static async Task<object?> FileChunkSave(Ctx ctx)
    {
        var chunk = ctx.Arg<Chunk>("chunk") ?? throw new DomainException("No chunk was sent.");
        string fileId = chunk.FileID.ToString();
        if (chunk.StartAt == 0)
            await ctx.Exec("DELETE FROM lb_dms_chunk WHERE file_id = $file", ("$file", fileId));
        await ctx.Exec("INSERT OR REPLACE INTO lb_dms_chunk (file_id, start_at, data) VALUES ($file, $start, $data)",
            ("$file", fileId), ("$start", chunk.StartAt), ("$data", Convert.FromBase64String(chunk.Buffer ?? "")));
        return Ctx.NoBody;
    }

    /// <summary>
    /// Files the chunks received for dmsID as the file dmsID under parentID and groupID. A file of a
    /// claim is also one of the claim's documents.
    /// </summary>
    static async Task<object?> SaveFileToDMS(Ctx ctx)
    {
        string? id = ctx.Str("dmsID");
        string? parentId = ctx.Str("parentID");
        string? groupId = ctx.Str("groupID");
        var attachment = ctx.Arg<Attachment>("attachment") ?? throw new DomainException("No attachment was sent.");

        var chunks = await ctx.Rows("SELECT start_at, data FROM lb_dms_chunk WHERE file_id = $file ORDER BY start_at", ("$file", id));
        if (chunks.Count == 0)
            throw new DomainException("No data was sent for the file.");
        using var data = new MemoryStream();
        foreach (var chunk in chunks)
        {
            data.Position = (long)chunk["start_at"]!;
            data.Write((byte[])chunk["data"]!);
        }

        string? parent = await ctx.Scalar("SELECT 'Claim ' || claim_no FROM lb_ec_claim WHERE id = $parent", ("$parent", parentId)) as string;
        await ctx.Exec(
            "INSERT OR REPLACE INTO lb_dms_file (id, parent_id, parent, group_id, name, file_name, file_ext, data, user_id, when_inserted) " +
            "VALUES ($id, $parent, $parentName, $group, $name, $fileName, $fileExt, $data, $user, $now)",
            ("$id", id), ("$parent", parentId), ("$parentName", parent), ("$group", groupId), ("$name", attachment.Name),
            ("$fileName", attachment.FileName), ("$fileExt", attachment.FileExt), ("$data", data.ToArray()),
            ("$user", ctx.UserId), ("$now", Ctx.Now()));
        await ctx.Exec(
            "INSERT OR REPLACE INTO lb_ec_document (id, claim_id, parent_id, parent, group_id, group_name, name, file_name, file_ext, file_size) " +
            "SELECT $id, c.id, c.id, $parentName, $group, (SELECT name FROM lb_dms_group WHERE id = $group), $name, $fileName, $fileExt, $size " +
            "FROM lb_ec_claim c WHERE c.id = $parent",
            ("$id", id), ("$parent", parentId), ("$parentName", parent), ("$group", groupId), ("$name", attachment.Name),
            ("$fileName", attachment.FileName), ("$fileExt", attachment.FileExt), ("$size", data.Length));
        await ctx.Exec("DELETE FROM lb_dms_chunk WHERE file_id = $file", ("$file", id));
        return Ctx.NoBody;
    }
}
