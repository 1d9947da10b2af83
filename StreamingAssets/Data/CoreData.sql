-- CoreData: the game's bundled data (build: sqlite3 CoreData.db < CoreData.sql).
-- Goal line at z = 0.25 (posts x = -3.75 and 3.75, crossbar y = 2.44); cameras look along +z at the goal.
CREATE TABLE config (id TEXT PRIMARY KEY, value TEXT NOT NULL);
INSERT INTO config VALUES
('worldDomMinimumVersion','2.0.0'),
('timeAttackMinimumVersion','2.0.0'),
('fanChallengeMinimumVersion','2.0.0'),
('showRatingPrompt','1'),
('rating1WorldDomLevel','3'),
('rating2WorldDomLevel','6'),
('rating3WorldDomLevel','9'),
('rating1TimeAttackAfterPlays','3'),
('rating2TimeAttackAfterPlays','8'),
('rating3TimeAttackAfterPlays','15'),
('rating1FanChallengeLevel','9'),
('rating2FanChallengeLevel','7'),
('rating3FanChallengeLevel','5');

CREATE TABLE boots (id TEXT PRIMARY KEY, purchaseId TEXT NOT NULL, name TEXT NOT NULL, sprite TEXT NOT NULL,
	power REAL, curve REAL, loft REAL, curveSpeed REAL, showPower REAL, showCurve REAL, trailColor TEXT NOT NULL,
	unlockableId01 TEXT NOT NULL, unlockableId02 TEXT NOT NULL, unlockableId03 TEXT NOT NULL, unlockableId04 TEXT NOT NULL);
INSERT INTO boots VALUES
('boots_01','boots_01','Classic','boots_01',1.0,0.5,0.25,2,4,3,'FFFFFF','None','None','None','None'),
('boots_02','boots_02','Striker','boots_02',1.1,0.6,0.25,2.5,5,4,'FFEB3B','BeatWorldDomLevel01','OnlineLogIn','None','None'),
('boots_03','boots_03','Curler','boots_03',1.1,0.9,0.26,3,5,7,'4FC3F7','TimeAttackScore01','InviteFriends','None','None'),
('boots_04','boots_04','Blaster','boots_04',1.25,0.6,0.23,3,7,5,'FF7043','TimeAttackScoreDays01','SocialMediaBrag','None','None'),
('boots_05','boots_05','Rocket','boots_05',1.3,0.8,0.24,3.5,8,6,'AB47BC','BeatWorldDomLevel02','TimeAttackScore02','CompleteFanChallengeMatch','AchieveFanChallengeLevel9'),
('boots_06','boots_06','Wizard','boots_06',1.35,1.0,0.25,4,9,8,'66BB6A','BeatWorldDomLevel03','TimeAttackScore03','TimeAttackScoreDays02','AchieveFanChallengeLevel7'),
('boots_07','boots_07','Golden','boots_07',1.4,1.0,0.26,4,10,9,'FFD700','UnlockBoots01','UnlockBoots02','UnlockBoots03','AchieveFanChallengeLevel4');

CREATE TABLE unlockables (id TEXT PRIMARY KEY, floatValue REAL, stringValue TEXT NOT NULL);
INSERT INTO unlockables VALUES
('BeatWorldDomLevel01',4,'-'),
('BeatWorldDomLevel02',10,'-'),
('BeatWorldDomLevel03',12,'-'),
('TimeAttackScore01',20000,'-'),
('TimeAttackScore02',60000,'-'),
('TimeAttackScore03',100000,'-'),
('TimeAttackScoreDays01',3,'-'),
('TimeAttackScoreDays02',7,'-'),
('UnlockBoots01',0,'boots_04'),
('UnlockBoots02',0,'boots_05'),
('UnlockBoots03',0,'boots_06'),
('OnlineLogIn',0,'-'),
('InviteFriends',0,'-'),
('SocialMediaBrag',0,'-'),
('CompleteFanChallengeMatch',0,'-'),
('AchieveFanChallengeLevel4',4,'-'),
('AchieveFanChallengeLevel7',7,'-'),
('AchieveFanChallengeLevel9',9,'-');

CREATE TABLE regions (id TEXT PRIMARY KEY);
INSERT INTO regions VALUES ('Europe'),('Americas'),('Asia'),('Africa');

CREATE TABLE countries (id TEXT PRIMARY KEY, regionId TEXT NOT NULL);
INSERT INTO countries VALUES
('England','Europe'),('Scotland','Europe'),('France','Europe'),('Germany','Europe'),('Spain','Europe'),
('Italy','Europe'),('Netherlands','Europe'),('Portugal','Europe'),
('Brazil','Americas'),('Argentina','Americas'),('Mexico','Americas'),('Uruguay','Americas'),('Chile','Americas'),
('Japan','Asia'),('SouthKorea','Asia'),('ChinaPR','Asia'),('SaudiArabia','Asia'),
('Nigeria','Africa'),('Ghana','Africa'),('Cameroon','Africa'),('SouthAfrica','Africa'),('Egypt','Africa');

CREATE TABLE teams (id TEXT PRIMARY KEY, name TEXT NOT NULL, shortName TEXT NOT NULL, skin TEXT NOT NULL, hair TEXT NOT NULL,
	defenderShirt TEXT NOT NULL, goalKeeperShirt TEXT NOT NULL, mainColour TEXT NOT NULL, defenderShortsColour TEXT NOT NULL,
	defenderSocksColour TEXT NOT NULL, goalKeeperShirtColour TEXT NOT NULL, goalKeeperShortsColour TEXT NOT NULL,
	goalKeeperSocksColour TEXT NOT NULL);
INSERT INTO teams VALUES
('England','England','ENG','skin_01','hair_01','kit_plain','kit_gk','FFFFFF','1A237E','FFFFFF','4CAF50','000000','4CAF50'),
('Scotland','Scotland','SCO','skin_01','hair_02','kit_plain','kit_gk','1B2A6B','FFFFFF','1B2A6B','4CAF50','000000','4CAF50'),
('France','France','FRA','skin_02','hair_01','kit_plain','kit_gk','1F3C88','FFFFFF','D32F2F','4CAF50','000000','4CAF50'),
('Germany','Germany','GER','skin_01','hair_03','kit_plain','kit_gk','FFFFFF','000000','FFFFFF','4CAF50','000000','4CAF50'),
('Spain','Spain','ESP','skin_02','hair_01','kit_plain','kit_gk','C62828','1A237E','000000','4CAF50','000000','4CAF50'),
('Italy','Italy','ITA','skin_02','hair_01','kit_plain','kit_gk','1565C0','FFFFFF','1565C0','4CAF50','000000','4CAF50'),
('Netherlands','Netherlands','NED','skin_01','hair_03','kit_plain','kit_gk','FF6F00','FFFFFF','FF6F00','4CAF50','000000','4CAF50'),
('Portugal','Portugal','POR','skin_02','hair_01','kit_plain','kit_gk','B71C1C','2E7D32','B71C1C','4CAF50','000000','4CAF50'),
('Brazil','Brazil','BRA','skin_03','hair_01','kit_plain','kit_gk','FFDD00','1565C0','FFFFFF','4CAF50','000000','4CAF50'),
('Argentina','Argentina','ARG','skin_02','hair_01','kit_stripes','kit_gk','75AADB','000000','FFFFFF','4CAF50','000000','4CAF50'),
('Mexico','Mexico','MEX','skin_02','hair_01','kit_plain','kit_gk','006847','FFFFFF','C62828','4CAF50','000000','4CAF50'),
('Uruguay','Uruguay','URU','skin_02','hair_01','kit_plain','kit_gk','5CBFEB','000000','000000','4CAF50','000000','4CAF50'),
('Chile','Chile','CHI','skin_02','hair_01','kit_plain','kit_gk','D52B1E','0033A0','FFFFFF','4CAF50','000000','4CAF50'),
('Japan','Japan','JPN','skin_02','hair_01','kit_plain','kit_gk','0D47A1','FFFFFF','0D47A1','4CAF50','000000','4CAF50'),
('SouthKorea','South Korea','KOR','skin_02','hair_01','kit_plain','kit_gk','D32F2F','000000','D32F2F','4CAF50','000000','4CAF50'),
('ChinaPR','China PR','CHN','skin_02','hair_01','kit_plain','kit_gk','DE2910','FFFFFF','DE2910','4CAF50','000000','4CAF50'),
('SaudiArabia','Saudi Arabia','KSA','skin_03','hair_01','kit_plain','kit_gk','FFFFFF','006C35','FFFFFF','4CAF50','000000','4CAF50'),
('Nigeria','Nigeria','NGA','skin_03','hair_01','kit_plain','kit_gk','008751','FFFFFF','008751','4CAF50','000000','4CAF50'),
('Ghana','Ghana','GHA','skin_03','hair_01','kit_plain','kit_gk','FFFFFF','000000','FFFFFF','4CAF50','000000','4CAF50'),
('Cameroon','Cameroon','CMR','skin_03','hair_01','kit_plain','kit_gk','007A5E','CE1126','FCD116','4CAF50','000000','4CAF50'),
('SouthAfrica','South Africa','RSA','skin_03','hair_01','kit_plain','kit_gk','FFB612','007749','FFFFFF','4CAF50','000000','4CAF50'),
('Egypt','Egypt','EGY','skin_02','hair_01','kit_plain','kit_gk','C8102E','FFFFFF','000000','4CAF50','000000','4CAF50'),
('StickAway','Stick Away','STK','skin_01','hair_01','kit_plain','kit_gk','9E9E9E','212121','9E9E9E','4CAF50','000000','4CAF50');

CREATE TABLE matches (id TEXT PRIMARY KEY, teamId TEXT NOT NULL, minGoals INTEGER, maxGoals INTEGER,
	firstHalfFormationId TEXT NOT NULL, firstHalfCameraId TEXT NOT NULL, secondHalfFormationId TEXT NOT NULL,
	secondHalfCameraId TEXT NOT NULL, firstHalfGKSideSpeed REAL, firstHalfGKSpeed REAL, firstHalfGKDiveSpeed REAL,
	secondHalfGKSideSpeed REAL, secondHalfGKSpeed REAL, secondHalfGKDiveSpeed REAL);
INSERT INTO matches VALUES
('worldDom00','Scotland',0,2,'Formation_01_01','Camera_01','Formation_02_02','Camera_02',2.15,2.15,0.4,2.25,2.25,0.45),
('worldDom01','Ghana',0,2,'Formation_01_01','Camera_01','Formation_01_02','Camera_02',2.15,2.15,0.4,2.25,2.25,0.45),
('worldDom02','Mexico',0,2,'Formation_01_03','Camera_03','Formation_02_01','Camera_01',2.3,2.3,0.45,2.4,2.4,0.5),
('worldDom03','Japan',1,3,'Formation_02_01','Camera_01','Formation_02_03','Camera_03',2.45,2.45,0.5,2.55,2.55,0.55),
('worldDom04','Netherlands',1,3,'Formation_02_02','Camera_02','Formation_03_01','Camera_01',2.6,2.6,0.55,2.7,2.7,0.6),
('worldDom05','England',1,4,'Formation_03_01','Camera_01','Formation_02_04','Camera_04',2.75,2.75,0.6,2.85,2.85,0.65),
('worldDom06','Portugal',2,4,'Formation_03_02','Camera_02','Formation_03_03','Camera_03',2.9,2.9,0.65,3.0,3.0,0.7),
('worldDom07','Uruguay',2,5,'Formation_02_05','Camera_05','Formation_03_04','Camera_04',3.05,3.05,0.7,3.15,3.15,0.75),
('worldDom08','Italy',2,5,'Formation_03_03','Camera_03','Formation_03_06','Camera_06',3.2,3.2,0.75,3.3,3.3,0.8),
('worldDom09','France',3,5,'Formation_04_01','Camera_01','Formation_03_05','Camera_05',3.35,3.35,0.8,3.45,3.45,0.85),
('worldDom10','Spain',3,6,'Formation_04_02','Camera_02','Formation_04_04','Camera_04',3.5,3.5,0.85,3.6,3.6,0.9),
('worldDom11','Germany',3,6,'Formation_04_05','Camera_05','Formation_04_06','Camera_06',3.65,3.65,0.9,3.75,3.75,0.95),
('worldDom12','Brazil',4,7,'Formation_04_06','Camera_06','Formation_04_03','Camera_03',3.8,3.8,0.95,3.9,3.9,1.0);

CREATE TABLE fcScenarios (id INTEGER PRIMARY KEY, fanRank INTEGER, scenarioId INTEGER UNIQUE, formationId1 TEXT NOT NULL,
	cameraId1 TEXT NOT NULL, formationId2 TEXT NOT NULL, cameraId2 TEXT NOT NULL);
INSERT INTO fcScenarios VALUES
(1,10,1,'Formation_02_01','Camera_01','Formation_02_03','Camera_03'),
(2,9,2,'Formation_03_02','Camera_02','Formation_02_04','Camera_04'),
(3,8,3,'Formation_03_05','Camera_05','Formation_03_06','Camera_06'),
(4,7,4,'Formation_03_01','Camera_01','Formation_03_04','Camera_04'),
(5,6,5,'Formation_03_03','Camera_03','Formation_03_02','Camera_02'),
(6,5,6,'Formation_04_01','Camera_01','Formation_03_05','Camera_05'),
(7,4,7,'Formation_04_02','Camera_02','Formation_04_03','Camera_03'),
(8,3,8,'Formation_04_04','Camera_04','Formation_04_06','Camera_06'),
(9,2,9,'Formation_04_05','Camera_05','Formation_04_01','Camera_01'),
(10,1,10,'Formation_04_06','Camera_06','Formation_04_04','Camera_04');

CREATE TABLE cameras (cameraId TEXT PRIMARY KEY, position TEXT NOT NULL, rotation TEXT NOT NULL, gkPosition TEXT NOT NULL);
INSERT INTO cameras VALUES
('Camera_01','0,1.8,-20','10.55,0,0','0,0,-0.75'),
('Camera_02','-7,1.8,-19','10.56,19.98,0','-0.34,0,-0.69'),
('Camera_03','7,1.8,-19','10.56,-19.98,0','0.34,0,-0.69'),
('Camera_04','0,1.8,-25','10.73,0,0','0,0,-0.75'),
('Camera_05','-10,1.8,-17','10.53,30.1,0','-0.5,0,-0.62'),
('Camera_06','10,1.8,-17','10.53,-30.1,0','0.5,0,-0.62');
CREATE TABLE formations (formationId TEXT NOT NULL, playerPosition TEXT NOT NULL);
INSERT INTO formations VALUES
('Formation_01_01','-1.01,0,-6.91'),
('Formation_02_01','-0.66,0,-6.87'),
('Formation_02_01','-1.36,0,-6.94'),
('Formation_03_01','-0.31,0,-6.83'),
('Formation_03_01','-1.01,0,-6.91'),
('Formation_03_01','-1.7,0,-6.98'),
('Formation_04_01','0.04,0,-6.79'),
('Formation_04_01','-0.66,0,-6.87'),
('Formation_04_01','-1.36,0,-6.94'),
('Formation_04_01','-2.05,0,-7.02'),
('Formation_01_02','-3.44,0,-6.36'),
('Formation_02_02','-3.1,0,-6.44'),
('Formation_02_02','-3.77,0,-6.27'),
('Formation_03_02','-2.76,0,-6.53'),
('Formation_03_02','-3.44,0,-6.36'),
('Formation_03_02','-4.11,0,-6.19'),
('Formation_04_02','-2.42,0,-6.61'),
('Formation_04_02','-3.1,0,-6.44'),
('Formation_04_02','-3.77,0,-6.27'),
('Formation_04_02','-4.45,0,-6.11'),
('Formation_01_03','3.44,0,-6.36'),
('Formation_02_03','3.77,0,-6.27'),
('Formation_02_03','3.1,0,-6.44'),
('Formation_03_03','4.11,0,-6.19'),
('Formation_03_03','3.44,0,-6.36'),
('Formation_03_03','2.76,0,-6.53'),
('Formation_04_03','4.45,0,-6.11'),
('Formation_04_03','3.77,0,-6.27'),
('Formation_04_03','3.1,0,-6.44'),
('Formation_04_03','2.42,0,-6.61'),
('Formation_01_04','0.77,0,-11.88'),
('Formation_02_04','1.12,0,-11.91'),
('Formation_02_04','0.42,0,-11.85'),
('Formation_03_04','1.47,0,-11.94'),
('Formation_03_04','0.77,0,-11.88'),
('Formation_03_04','0.07,0,-11.82'),
('Formation_04_04','1.82,0,-11.97'),
('Formation_04_04','1.12,0,-11.91'),
('Formation_04_04','0.42,0,-11.85'),
('Formation_04_04','-0.27,0,-11.79'),
('Formation_01_05','-4.24,0,-5.19'),
('Formation_02_05','-3.93,0,-5.34'),
('Formation_02_05','-4.56,0,-5.05'),
('Formation_03_05','-3.61,0,-5.48'),
('Formation_03_05','-4.24,0,-5.19'),
('Formation_03_05','-4.88,0,-4.91'),
('Formation_04_05','-3.29,0,-5.62'),
('Formation_04_05','-3.93,0,-5.34'),
('Formation_04_05','-4.56,0,-5.05'),
('Formation_04_05','-5.2,0,-4.76'),
('Formation_01_06','4.24,0,-5.19'),
('Formation_02_06','4.56,0,-5.05'),
('Formation_02_06','3.93,0,-5.34'),
('Formation_03_06','4.88,0,-4.91'),
('Formation_03_06','4.24,0,-5.19'),
('Formation_03_06','3.61,0,-5.48'),
('Formation_04_06','5.2,0,-4.76'),
('Formation_04_06','4.56,0,-5.05'),
('Formation_04_06','3.93,0,-5.34'),
('Formation_04_06','3.29,0,-5.62');
