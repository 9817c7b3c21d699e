-- Lightroom plugin of <appName>. The program copies it into Lightroom's Modules folder as
-- <spacelessAppName>Export.lrplugin: an export service that hands the chosen photos to the program.
return {
	LrSdkVersion = 5.0,
	LrToolkitIdentifier = 'plugin.<spacelessAppName>.export',
	LrPluginName = '<appName>',
	LrExportServiceProvider = {
		title = '<appName>',
		file = 'ExportService.lua',
	},
}
