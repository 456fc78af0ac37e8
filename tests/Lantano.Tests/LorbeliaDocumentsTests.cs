/*
 * Tests the claim documents page. Each test starts with the global background task and local file
 * lists cleared, logs in, opens a claim and its New Document page. It then imports files through
 * the file request, takes photos through the camera page, previews, deletes, e-mails and saves.
 * Saving and downloading run as background tasks, which are detected by their "started" and
 * "finished" notes. Tests that store documents restart the server before they run and again in a
 * finally block. Stored content is compared byte for byte, including files larger than one chunk.
 */
using CommunityToolkit.Maui.Storage;
using Lantano.LORBELIA.MAUI;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Views;
using MauiHost;
using Microsoft.Maui.Controls;

namespace Lantano.Tests;

/// <summary>LORBELIA's documents, camera preview and background task jobs, from a claim's
/// "New Document" in the device stand-in.</summary>
[Collection("apps")]
public class LorbeliaDocumentsTests(ServerFixture server)
{
    const string Claim = "CL-2024-0001";

    // A 1x1 grey JPG: the camera's picture, and the head of the seeded claim pictures.
    static readonly byte[] Jpg = Convert.FromHexString(
        "FFD8FFDB0043000101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101" +
        "0101010101010101010101FFC0000B080001000101011100FFC40014000100000000000000000000000000000000FFC4001410010000000000000000" +
        "0000000000000000FFDA000801010000003F003FFFD9");

    /// <summary>
    /// xUnit creates a new class instance for each test, so each test writes its files into a
    /// folder of its own.
    /// </summary>
    readonly string folder = ServerFixture.NewFolder("documents");

    string WriteFile(string name, byte[] data)
    {
        // Writing overwrites any earlier file of that name. The full path is returned for Import
        // and TakePhoto to pass to the file request.
        var path = Path.Combine(folder, name);
        File.WriteAllBytes(path, data);
        return path;
    }

    /// <summary>The app started afresh (no background tasks, no local copies of files), logged in, on
    /// the claim's detail.</summary>
    Phone OnTheClaim()
    {
        var phone = Phones.Boot(AppProfile.Lorbelia);
        // Global's lists are cleared inside phone.Run before logging in, so tasks and local copies
        // from earlier boots don't carry into this test.
        phone.Run(() => { Global.BackgroundTaskList.Clear(); Global.DMSFiles.Clear(); });
        phone.LogIn(server.Lorbelia, "admin", "admin");
        while (phone.PendingDialog is not null)
            phone.Answer("ok");
        phone.Screen();
        phone.Tap("Claim Search");
        phone.Render();
        // The first entry on the claim search takes the claim number.
        phone.Type(phone.Items.First(i => i.Kind == ItemKind.Entry), Claim);
        phone.Tap("Search");
        phone.Tap(Claim);
        Assert.IsType<ECClaimDetailPage>(phone.CurrentPage);
        return phone;
    }

    static void NewDocument(Phone phone)
    {
        // The image item whose text is "add.png" is tapped first, then New Document.
        phone.Tap("add.png");
        phone.Tap("New Document");
        Assert.IsType<DMSEditPage>(phone.CurrentPage);
    }

    Phone OnNewDocument()
    {
        var phone = OnTheClaim();
        NewDocument(phone);
        return phone;
    }

    static List<DMSFile> Files(Phone phone) =>
        phone.Run(() => ((DMSEditViewModel)phone.CurrentPage!.BindingContext).DMS.Files.ToList());

    /// <summary>The touchable image of a file's row: its preview (preview_on.png, or download.png for a
    /// file not on the phone), else its delete image.</summary>
    static ScreenItem FileItem(Phone phone, Func<DMSFile, bool> file, bool preview = true)
    {
        phone.Render();
        // Items are matched by the DMSFile in their BindingContext. With preview set to false, the
        // first item of that file whose text names neither image is chosen, which is the delete
        // image. First throws if nothing matches.
        return phone.Run(() => phone.Items.First(i => (i.Element as BindableObject)?.BindingContext is DMSFile f && file(f)
            && (i.Text.Contains("preview_on.png") || i.Text.Contains("download.png")) == preview));
    }

    static void Import(Phone phone, string path)
    {
        phone.Tap("Import");
        // Import must raise a file request, and File answers it with the path, as a picked file
        // would.
        Assert.NotNull(phone.PendingFileRequest);
        phone.File(path);
    }

    static void TakePhoto(Phone phone, string path)
    {
        phone.Tap("Photo");
        Assert.IsType<CameraViewPage>(phone.CurrentPage);
        // "Take photo" also raises a file request. The file given becomes the photo, and the
        // camera page must then return to the documents page.
        phone.Tap("Take photo");
        Assert.NotNull(phone.PendingFileRequest);
        phone.File(path);
        Assert.IsType<DMSEditPage>(phone.CurrentPage);
    }

    static void Save(Phone phone)
    {
        // Older notes are discarded first, so "started" and "finished" must come from this save's
        // background task.
        phone.TakeNotes();
        phone.Tap("Save");
        var notes = phone.TakeNotes();
        Assert.Contains("background tasks: started", notes);
        Assert.Contains("background tasks: finished", notes);
    }

    [Fact]
    public void NewDocument_ImportsAndPhotographs_PreviewsAndDeletes_AndSavesThroughABackgroundTask_SoTheClaimListsThem()
    {
        // This test stores documents on the claim, so the server is restarted before it and again
        // in finally.
        server.Restart();
        try
        {
            using var phone = OnNewDocument();
            var screen = phone.Screen();
            Assert.Contains("damage_front.JPG", screen);
            Assert.Contains("delivery_note_8000077.PDF", screen);

            // Larger than a chunk (64 KiB) each way.
            var notes = Enumerable.Range(0, 150_000).Select(i => (byte)(i * 7 % 251)).ToArray();
            Import(phone, WriteFile("notes.txt", notes));
            Import(phone, WriteFile("drawing.txt", "to be deleted"u8.ToArray()));
            TakePhoto(phone, WriteFile("photo.jpg", Jpg));
            // The photo's name isn't known in advance apart from its IMG_ prefix, so it is read
            // from the view model.
            var photo = Files(phone).Single(f => f.FileName.StartsWith("IMG_")).FileNameExt;
            Assert.Contains(photo, phone.Screen());

            // The photo is already on the phone, so its preview image opens CameraPreviewPage
            // showing the same bytes.
            phone.Tap(FileItem(phone, f => f.FileNameExt == photo));
            Assert.IsType<CameraPreviewPage>(phone.CurrentPage);
            Assert.Equal(Jpg, phone.Run(() => ((CameraPreviewViewModel)phone.CurrentPage!.BindingContext).Preview));
            phone.Back();

            // The row's delete image removes the file before Save, so it must never reach the
            // server.
            phone.Tap(FileItem(phone, f => f.FileNameExt == "drawing.txt", preview: false));
            Assert.DoesNotContain("drawing.txt", phone.Screen());

            Save(phone);
            Assert.Empty(phone.Errors);
            Assert.Null(phone.PendingDialog);

            // Back on the claim list: the claim, opened again, lists them from the server.
            phone.Screen();
            phone.Tap(Claim);
            var documents = phone.Screen();
            // The screen is sliced from "Documents" onwards, so file names elsewhere on the claim
            // detail can't satisfy the checks.
            documents = documents[documents.IndexOf("Documents")..];
            foreach (var file in new[] { "damage_front.JPG", "delivery_note_8000077.PDF", "notes.txt", photo })
                Assert.Contains(file, documents);
            Assert.DoesNotContain("drawing.txt", documents);

            // What reached the server comes back as it was sent.
            phone.Tap(FileItem(phone, f => f.FileNameExt == "notes.txt"));
            phone.TakeNotes();
            // The first tap's notes were discarded, so the only note left must come from this tap,
            // which opens the file.
            phone.Tap(FileItem(phone, f => f.FileNameExt == "notes.txt"));
            var opened = Assert.Single(phone.TakeNotes());
            Assert.StartsWith("opened file: ", opened);
            // The path lies between "opened file: " and the last " (". For example, "opened file:
            // /d/notes.txt (…" gives "/d/notes.txt".
            Assert.Equal(notes, File.ReadAllBytes(opened["opened file: ".Length..opened.LastIndexOf(" (")]));
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void ADocumentNotOnThePhone_DownloadsOnPreviewThroughALoadTask_ThenShows()
    {
        using var phone = OnNewDocument();
        var item = FileItem(phone, f => f.FileNameExt == "damage_front.JPG");
        // The local file list was cleared, so this seeded file isn't on the phone and its row
        // shows the download image.
        Assert.Contains("download.png", item.Text);

        phone.TakeNotes();
        phone.Tap(item);
        var notes = phone.TakeNotes();
        Assert.Contains("background tasks: started", notes);
        Assert.Contains("background tasks: finished", notes);
        // Once the load task has finished, the same row shows the preview image instead.
        Assert.Contains("preview_on.png", FileItem(phone, f => f.FileNameExt == "damage_front.JPG").Text);

        phone.Tap(FileItem(phone, f => f.FileNameExt == "damage_front.JPG"));
        Assert.IsType<CameraPreviewPage>(phone.CurrentPage);
        // The seeded picture: the JPG padded to the document's size (182044 bytes, three chunks).
        var picture = phone.Run(() => ((CameraPreviewViewModel)phone.CurrentPage!.BindingContext).Preview);
        Assert.Equal(182044, picture.Length);
        Assert.Equal(Jpg, picture[..Jpg.Length]);
        Assert.Empty(phone.Errors);
    }

    [Fact]
    public void CameraPreview_EmailsThePicture_AndSavesItToAFile()
    {
        var savedTo = ServerFixture.NewFolder("saved");
        var before = FileSaver.Folder;
        // FileSaver.Folder is static, so it is pointed at a new folder for this test and restored
        // in finally.
        FileSaver.Folder = savedTo;
        try
        {
            using var phone = OnNewDocument();
            TakePhoto(phone, WriteFile("photo.jpg", Jpg));
            var photo = Files(phone).Single(f => f.FileName.StartsWith("IMG_")).FileNameExt;
            phone.Tap(FileItem(phone, f => f.FileNameExt == photo));
            Assert.IsType<CameraPreviewPage>(phone.CurrentPage);
            phone.TakeNotes();

            phone.Tap("Email");
            var mail = Assert.Single(phone.TakeNotes());
            Assert.StartsWith("e-mail composed:", mail);
            // The attachment's path is everything after "attachments ". It must name the photo and
            // hold the JPG bytes.
            var attachment = mail[(mail.IndexOf("attachments ") + "attachments ".Length)..];
            Assert.Equal(photo, Path.GetFileName(attachment));
            Assert.Equal(Jpg, File.ReadAllBytes(attachment));

            phone.Tap("Save");
            // The toast must be the only note, and it carries the full saved path.
            Assert.Equal([$"toast: The file was saved successfully to location: {Path.Combine(savedTo, photo)}"], phone.TakeNotes());
            Assert.Equal(Jpg, File.ReadAllBytes(Path.Combine(savedTo, photo)));
            Assert.Empty(phone.Errors);
        }
        finally
        {
            FileSaver.Folder = before;
        }
    }

    [Fact]
    public void WithTheServerStopped_ASaveEndsInErrorWithTheMessage_AndOnceItIsBack_SavingAgainSendsIt()
    {
        server.Restart();
        try
        {
            using var phone = OnNewDocument();
            Import(phone, WriteFile("offline.txt", "written offline"u8.ToArray()));

            // This stops the server's host. GetAwaiter().GetResult() waits for the stop because
            // the test is synchronous.
            server.App.StopAsync().GetAwaiter().GetResult();
            phone.TakeNotes();
            phone.Tap("Save");
            // The message names the call that failed.
            Assert.StartsWith("Error: Call failed.", phone.DialogText());
            Assert.Contains(server.Lorbelia, phone.DialogText());
            phone.Answer("ok");
            Assert.IsType<DMSEditPage>(phone.CurrentPage);
            // With no "finished" note and AlreadySaved still false, the file stays pending, so the
            // next Save has to send it.
            Assert.DoesNotContain(phone.TakeNotes(), n => n.StartsWith("background tasks: finished"));
            Assert.False(Files(phone).Single(f => f.FileNameExt == "offline.txt").AlreadySaved);

            // The restart brings the server back, and Save must then run its task to the end.
            server.Restart();
            Save(phone);
            phone.Screen();
            phone.Tap(Claim);
            var documents = phone.Screen();
            Assert.Contains("offline.txt", documents[documents.IndexOf("Documents")..]);
        }
        finally
        {
            server.Restart();
        }
    }
}
