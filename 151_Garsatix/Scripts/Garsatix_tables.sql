-- Tables of the Garsatix lookup database that Garsatix.Repository reads (SQL Server).
CREATE TABLE GarsatixManufacturerLookup (GlasManufacturer nvarchar(100) NOT NULL PRIMARY KEY, Manufacturer nvarchar(100) NOT NULL);
-- WmiPattern: a regular expression over the first three characters of a VIN, e.g. 'WV[WZ]'.
CREATE TABLE GarsatixFinManufacturer (WmiPattern nvarchar(50) NOT NULL PRIMARY KEY, Manufacturer nvarchar(100) NOT NULL);
-- VinElement: the beginning of characters 4 to 10 of a VIN ('_' matches any one character).
CREATE TABLE GarsatixVehicle (Hsn nvarchar(4) NOT NULL, Tsn nvarchar(3) NOT NULL, Manufacturer nvarchar(100) NOT NULL,
  VinElement nvarchar(7) NULL, RegistrationFrom datetime NOT NULL, RegistrationTo datetime NULL);
CREATE TABLE GarsatixModel (ModelNumber nvarchar(50) NOT NULL PRIMARY KEY, Manufacturer nvarchar(100) NOT NULL, TypeDescription nvarchar(200) NULL);
CREATE TABLE GarsatixModelKba (ModelNumber nvarchar(50) NOT NULL REFERENCES GarsatixModel, Hsn nvarchar(4) NOT NULL, Tsn nvarchar(3) NOT NULL);
CREATE TABLE GarsatixReferenceModel (ModelNumber nvarchar(50) NOT NULL, ReferenceModelNumber nvarchar(50) NOT NULL REFERENCES GarsatixModel);
CREATE TABLE GarsatixArticle (ArticleId int NOT NULL PRIMARY KEY, ModelNumber nvarchar(50) NOT NULL, Manufacturer nvarchar(100) NOT NULL);
CREATE TABLE GarsatixArticleNumber (ArticleId int NOT NULL REFERENCES GarsatixArticle, NumberType nvarchar(20) NOT NULL, ArticleNumber nvarchar(50) NOT NULL,
  PRIMARY KEY (ArticleId, NumberType));
