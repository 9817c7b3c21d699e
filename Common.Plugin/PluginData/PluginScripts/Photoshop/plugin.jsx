// Photoshop script of the plugin. The program copies it into Photoshop's Presets/Scripts folder
// with <appName> and <pluginPath> filled in. It hands the open image to the program and pastes the
// program's result back as a new layer; the program keeps the size (no crop in this plugin).
/*
<javascriptresource>
<name>Edit in <appName>...</name>
</javascriptresource>
*/
#target photoshop

(function () {
    if (app.documents.length === 0) {
        alert("Open an image first.");
        return;
    }

    var doc = app.activeDocument;
    var name = "<spacelessAppName>_" + new Date().getTime();
    var source = new File(Folder.temp + "/" + name + ".tif");
    var result = new File(Folder.temp + "/" + name + "-edit.tif");

    var options = new TiffSaveOptions();
    options.layers = false;
    doc.saveAs(source, options, true, Extension.LOWERCASE);

    // The program opens the image and writes its result to the path after -MPResPath; this call
    // returns when the program is closed.
    app.system('""<pluginPath>" photoshop "' + source.fsName + '" -MPResPath "' + result.fsName + '""');
    source.remove();

    if (!result.exists) {
        return;
    }

    var edited = app.open(result);
    edited.flatten();
    edited.selection.selectAll();
    edited.selection.copy();
    edited.close(SaveOptions.DONOTSAVECHANGES);
    result.remove();

    app.activeDocument = doc;
    doc.paste();
    doc.activeLayer.name = "<appName>";
})();
