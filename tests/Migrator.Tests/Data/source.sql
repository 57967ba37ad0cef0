-- Sample source database (.sdf = SQLite file). Integer columns read by position are declared INT,
-- GUID columns UNIQUEIDENTIFIER, times DATETIME (TEXT 'yyyy-MM-dd HH:mm:ss'), flags BIT, so the
-- SQL CE stand-in hands them back typed as SQL CE would.
CREATE TABLE CollectorSetting (SettingKey NVARCHAR(100) NOT NULL, ValueString NTEXT, Business BIT NOT NULL DEFAULT 0);
INSERT INTO CollectorSetting VALUES ('TargetJSONSettings', '{"DatabaseId":"db-1","InstanceName":"alice","IsDefaultInstanceName":false,"Values":{"Language":"en","WeekStart":"Monday"}}', 0);
INSERT INTO CollectorSetting VALUES ('TagFilterJSONSettings', '{"TagIdsToPin":[{"Tags":["Client A","Project X"],"Notes":"pinned note","IsBillable":true,"Index":0},{"Tags":["Internal"],"Notes":null,"IsBillable":false,"Index":1}]}', 0);
INSERT INTO CollectorSetting VALUES ('LastActiveTagJSONData', '{"Name":"Client A, Project X"}', 0);
INSERT INTO CollectorSetting VALUES ('LastStopwatchTagJSONData', '{"Tags":["Client A","Project X"],"Notes":"stopwatch note"}', 0);
INSERT INTO CollectorSetting VALUES ('LastTimerDurationsData', '{"DurationList":[{"Key":"Short","Value":"00:05:00"},{"Key":"Long","Value":"00:25:00"}]}', 0);
INSERT INTO CollectorSetting VALUES ('LastPomodoroTagJSONData', '{"workTag":{"tags":["Focus"],"notes":"work"},"breakTag":{"tags":["Break"],"notes":"rest"}}', 0);
INSERT INTO CollectorSetting VALUES ('RecentSearchesJSONData', '{"searches":[{"searchText":"report","timelineId":1},{"searchText":"invoice","timelineId":2},{"searchText":"gone","timelineId":9}]}', 0);

CREATE TABLE Timeline (Id INT NOT NULL, Name NVARCHAR(200) NOT NULL);
INSERT INTO Timeline VALUES (1, 'Applications');
INSERT INTO Timeline VALUES (2, 'ComputerUsage');
INSERT INTO Timeline VALUES (3, 'Documents');

CREATE TABLE Folder (Id INT NOT NULL, Name NVARCHAR(200), FolderKey NVARCHAR(200), HasStatisticsOffset BIT NOT NULL DEFAULT 0, TimelineId INT NOT NULL);
INSERT INTO Folder VALUES (10, 'Web sites', 'WebSite', 0, 3);
INSERT INTO Folder VALUES (11, 'Files', 'File', 1, 3);
INSERT INTO Folder VALUES (12, 'Browsers', 'folder-browsers', 0, 1);
CREATE TABLE FolderCustomField (Id BIGINT NOT NULL, FolderId INT NOT NULL, Name NVARCHAR(200), Value NVARCHAR(200), Checksum IMAGE NOT NULL, StatisticsOffsetMilliseconds BIGINT);
INSERT INTO FolderCustomField VALUES (100, 10, 'Color', 'Blue', X'01', NULL);
INSERT INTO FolderCustomField VALUES (101, 11, 'Color', 'Red', X'02', 3600000);

CREATE TABLE [Group] (Id INT NOT NULL, Name NVARCHAR(200), GroupKey NVARCHAR(200), FolderId INT NOT NULL, Guid UNIQUEIDENTIFIER, StartTime DATETIME, EndTime DATETIME, ExternalComponentId NVARCHAR(200), ExternalComponentInfo NVARCHAR(200), Type INT NOT NULL DEFAULT 0, Version INT);
INSERT INTO [Group] VALUES (20, 'chrome.exe', 'group-chrome', 12, '6f1c2b9e-0000-4000-8000-000000000020', '2024-01-02 09:00:00', NULL, NULL, NULL, 0, 1);
INSERT INTO [Group] VALUES (21, 'winword.exe', 'group-word', 12, '6f1c2b9e-0000-4000-8000-000000000021', '2024-01-02 09:00:00', NULL, NULL, NULL, 0, 1);
INSERT INTO [Group] VALUES (26, 'report.docx', 'group-report', 11, '6f1c2b9e-0000-4000-8000-000000000026', '2024-01-02 09:00:00', NULL, NULL, NULL, 0, 1);
-- The four computer-usage groups, under the keys the migrator looks them up by.
INSERT INTO [Group] VALUES (22, 'Active', 'ManicTime/Active', 12, NULL, NULL, NULL, NULL, NULL, 0, 1);
INSERT INTO [Group] VALUES (23, 'Away', 'ManicTime/Away', 12, NULL, NULL, NULL, NULL, NULL, 0, 1);
INSERT INTO [Group] VALUES (24, 'Locked', 'ManicTime/SessionLocked', 12, NULL, NULL, NULL, NULL, NULL, 0, 1);
INSERT INTO [Group] VALUES (25, 'Off', 'ManicTime/PowerOff', 12, NULL, NULL, NULL, NULL, NULL, 0, 1);
CREATE TABLE GroupList (Id INT NOT NULL, Name NVARCHAR(200), GroupListKey NVARCHAR(200), DeleteWhenNotUsed BIT NOT NULL DEFAULT 0, Color INT);
INSERT INTO GroupList VALUES (30, 'chrome+word', 'grouplist-30', 0, 255);
INSERT INTO GroupList VALUES (31, 'word', 'grouplist-31', 1, NULL);
INSERT INTO GroupList VALUES (32, 'empty', 'grouplist-32', 0, NULL);
CREATE TABLE GroupListGroup (GroupListId INT NOT NULL, GroupId INT NOT NULL);
INSERT INTO GroupListGroup VALUES (30, 20);
INSERT INTO GroupListGroup VALUES (30, 21);
INSERT INTO GroupListGroup VALUES (31, 21);

-- Both application activities use group list 30, which is written once; the second names the
-- first as its related activity, in text data wrapped in a comment. The document activity's group
-- is in a folder the documents timeline already migrated, and its group list 32 holds no group; the
-- computer-usage activity's group is one of the four state groups.
CREATE TABLE Activity (Id INT NOT NULL, TimelineId INT NOT NULL, Name NVARCHAR(200), GroupId INT, GroupListId INT, StartTime NVARCHAR(50), StartIndex INT NOT NULL, EndTime NVARCHAR(50), EndIndex INT NOT NULL, TextData NTEXT, FolderId INT NOT NULL, ChangeDataId INT NOT NULL, ChangeType INT NOT NULL);
INSERT INTO Activity VALUES (1000, 1, 'Inbox - Chrome', 20, 30, '2024-01-02T09:00:00+01:00', 0, '2024-01-02T09:30:00+01:00', 0, '<TextData><Url>https://mail.example</Url></TextData>', 12, 20, 0);
INSERT INTO Activity VALUES (1001, 1, 'Report - Word', 21, 30, '2024-01-02T09:30:00+01:00', 0, '2024-01-02T10:00:00+01:00', 1, '<!--<TextData><Path>report.docx</Path><RelatedActivityId>1000</RelatedActivityId></TextData>-->', 12, 21, 0);
INSERT INTO Activity VALUES (1003, 3, 'report.docx', 26, 32, '2024-01-02T09:00:00+01:00', 0, '2024-01-02T09:10:00+01:00', 0, NULL, 11, 26, 0);
INSERT INTO Activity VALUES (1002, 2, 'Active', 22, NULL, '2024-01-02T09:00:00+01:00', 0, '2024-01-02T12:00:00+01:00', 0, NULL, 12, 22, 0);

-- Tag shortcuts and timesheets: a plain row each, with the whole item as JSON in Data.
CREATE TABLE TagShortcut (Id INT NOT NULL, TagKey NVARCHAR(400), [Index] INT NOT NULL, Identity NVARCHAR(100), Data NTEXT);
INSERT INTO TagShortcut VALUES (1, 'Client A, Project X', 1, 'ts-1', '{"TagGroups":["Client A","Project X"],"Notes":"client work","Key":"C"}');
INSERT INTO TagShortcut VALUES (2, 'Internal', 2, 'ts-2', '{"TagGroups":["Internal"],"Notes":null,"Key":"I"}');

-- Selected timelines: "1" and "1|Custom apps" map, "9" was not migrated and is dropped.
CREATE TABLE Timesheet (Id INT NOT NULL, Name NVARCHAR(200), Identity NVARCHAR(100), Data NTEXT);
INSERT INTO Timesheet VALUES (1, 'Weekly', 'sheet-1', '{"Name":"Weekly","DateRangeViewSave":{"DateRangeType":"Week","From":-7,"To":0},"TimelineSelectViewSave":{"SelectedTimelines":["1","9"]},"Filter":"report","FilterSettings":{"FilteringTags":"Client A","FilteringTagsDisplayMode":1,"ExcludedTags":"Internal"},"ViewSettings":{"AppManagerTreeMode":1,"GridShowingDetailsMode":2,"GridDetailOptions":[1,4]},"ShowAllRecords":false,"DisplayOrder":1,"Notes":"weekly note"}');
INSERT INTO Timesheet VALUES (2, 'Monthly', 'sheet-2', '{"Name":"Monthly","DateRangeViewSave":{"DateRangeType":"Month","From":-1,"To":1},"TimelineSelectViewSave":{"SelectedTimelines":["3","1|Documents","1|Custom apps"]},"Filter":"invoice","ShowAllRecords":true,"DisplayOrder":2}');

CREATE TABLE QUICK_BOOKS_CONNECTION_SETTINGS (Value NTEXT);
INSERT INTO QUICK_BOOKS_CONNECTION_SETTINGS VALUES ('{"enabled":true,"exportFolder":"C:\\Export","employeeName":"Alice","customerTagLevel":1,"serviceItemTagLevel":2,"payrollItemTagLevel":0,"classTagLevel":0,"billableTag":"billable","exportNotes":true,"roundToMinutes":15,"minimumDuration":5,"groupByDay":true,"lastExportDate":"2024-01-01T00:00:00"}');

CREATE TABLE TagSourceInstance (Data NTEXT NOT NULL, ParameterData NTEXT NOT NULL, Status INT NOT NULL, StatusTime DATETIME, LastUpdatedTime DATETIME, LastAvailableTime DATETIME, LastSuccessTime DATETIME, FetchedFromTimestamp DATETIME, FetchedToTimestamp DATETIME, OccupiedFromTimestamp DATETIME, OccupiedToTimestamp DATETIME, DateTimeFromTimestamp DATETIME, DateTimeToTimestamp DATETIME);
INSERT INTO TagSourceInstance VALUES ('{"DocumentId":1,"ServiceProviderId":"ServerTags","Name":"Server tags","StartingTags":[],"IsApprovedTagSource":true,"Disabled":false,"Remote":true}', '{"ServerId":1}', 0, '2024-01-02 08:00:00', '2024-01-02 08:00:00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO TagSourceInstance VALUES ('{"DocumentId":2,"ServiceProviderId":"Csv","Name":"CSV tags","StartingTags":["Imported"],"IsApprovedTagSource":false,"Disabled":true,"Remote":false}', '{}', 1, NULL, '2024-01-03 08:00:00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO TagSourceInstance VALUES ('{"DocumentId":3,"ServiceProviderId":"Csv","Name":"Project tags","StartingTags":[],"IsApprovedTagSource":false,"Disabled":false,"Remote":false}', '{}', 0, NULL, '2024-01-04 08:00:00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);
-- The first tag source has no cache; the caches come in another order than their sources.
CREATE TABLE TagSourceInstanceCache (StatusTime DATETIME, LastAvailableTime DATETIME, LastUpdatedTime DATETIME, LastSuccessTime DATETIME, Data NTEXT NOT NULL);
INSERT INTO TagSourceInstanceCache VALUES (NULL, NULL, '2024-01-04 08:00:00', NULL, '{"TagSourceInstanceId":3,"Timestamp":"2024-01-04T08:00:00Z","Tags":[{"Tags":["Project X"],"Notes":"from csv"}]}');
INSERT INTO TagSourceInstanceCache VALUES (NULL, NULL, '2024-01-03 08:00:00', NULL, '{"TagSourceInstanceId":2,"Timestamp":"2024-01-03T08:00:00Z","Tags":[{"Tags":["Imported"],"Notes":null}]}');
CREATE TABLE Plugin_FreshBooks_DailyTimeEntryPerProjectEntry (Date DATETIME NOT NULL, DailyDurationSpentOnTimeEntriesAssignedToProject FLOAT NOT NULL);
INSERT INTO Plugin_FreshBooks_DailyTimeEntryPerProjectEntry VALUES ('2024-01-02 00:00:00', 3.5);
INSERT INTO Plugin_FreshBooks_DailyTimeEntryPerProjectEntry VALUES ('2024-01-03 00:00:00', 1.25);

CREATE TABLE [tblServerV11] (serverId INT NOT NULL, jsonProperties NTEXT, observerId NVARCHAR(100), uri NVARCHAR(400), fileSystemName NVARCHAR(100), databaseTimeStamp INT, approveServerTagsType INT, isCurrentServer BIT);
INSERT INTO [tblServerV11] VALUES (1, '{"Name":"main"}', 'observer-1', 'https://server.example', 'server-a', 1, 1, 1);
INSERT INTO [tblServerV11] VALUES (2, '{"Name":"other"}', 'observer-2', 'https://other.example', 'server-b', 2, 0, 0);

CREATE TABLE [StatStatisticsGroup] (Id INT NOT NULL, Name NVARCHAR(200), StatisticsUnionKey NVARCHAR(200));
INSERT INTO [StatStatisticsGroup] VALUES (1, 'Daily', 'union-1');
INSERT INTO [StatStatisticsGroup] VALUES (2, 'Weekly', 'union-2');
CREATE TABLE [StatStatistics] (Id INT NOT NULL, ItemKey NVARCHAR(200), StatisticsUnionKey NVARCHAR(200), Year INT, IsActive BIT NOT NULL, Version INT, Identity NVARCHAR(100));
INSERT INTO [StatStatistics] VALUES (1, 'item-1', 'union-1', 2024, 1, 1, 'stat-1');
INSERT INTO [StatStatistics] VALUES (2, 'item-2', 'union-2', 2024, 0, 1, 'stat-2');
INSERT INTO [StatStatistics] VALUES (3, 'item-3', 'union-1', 2024, 1, 1, 'stat-3');

CREATE TABLE sequence_table (sequence_name NVARCHAR(100) NOT NULL, value INT NOT NULL);
INSERT INTO sequence_table VALUES ('CoreMigrator/SourceChangeLogLastEvaluatedId', 5);
INSERT INTO sequence_table VALUES ('CoreMigrator/SourceChangeLogLastEvaluatedId', 9);
