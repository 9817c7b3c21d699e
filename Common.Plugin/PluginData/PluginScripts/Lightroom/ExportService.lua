-- Export service of the plugin: renders the chosen photos as TIFF, opens them in <appName>, waits
-- until the program is closed and adds its result to the catalog beside the first photo.
local LrApplication = import 'LrApplication'
local LrFileUtils = import 'LrFileUtils'
local LrPathUtils = import 'LrPathUtils'
local LrTasks = import 'LrTasks'

local service = {
	hideSections = { 'exportLocation', 'fileNaming', 'video' },
	canExportToTemporaryLocation = true,
	allowFileFormats = { 'TIFF' },
	exportPresetFields = {},
}

function service.processRenderedPhotos(functionContext, exportContext)
	local files = {}
	local folder
	for _, rendition in exportContext:renditions() do
		local success, path = rendition:waitForRender()
		if success then
			files[#files + 1] = '"' .. path .. '"'
			folder = folder or LrPathUtils.parent(rendition.photo:getRawMetadata('path'))
		end
	end
	if #files == 0 then
		return
	end

	-- The program writes the path of its result into this file (-MPImportResPath).
	local container = LrPathUtils.child(LrPathUtils.getStandardFilePath('temp'), '<spacelessAppName>Result.txt')
	LrFileUtils.delete(container)
	local command = '"<pluginPath>" lightroom ' .. table.concat(files, ' ') .. ' -MPImportResPath "' .. container .. '"'
	if WIN_ENV then
		command = '"' .. command .. '"'
	end
	LrTasks.execute(command)

	local result = LrFileUtils.exists(container) and LrFileUtils.readFile(container)
	LrFileUtils.delete(container)
	if not result or not LrFileUtils.exists(result) then
		return
	end

	-- The result lies beside the rendered files, which Lightroom removes after the export.
	local target = LrFileUtils.chooseUniqueFileName(LrPathUtils.child(folder, LrPathUtils.leafName(result)))
	LrFileUtils.copy(result, target)
	local catalog = LrApplication.activeCatalog()
	catalog:withWriteAccessDo('<appName>', function()
		catalog:addPhoto(target)
	end)
end

return service
