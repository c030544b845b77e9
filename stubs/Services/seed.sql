-- Seed data of the stand-in point-of-sale database.
CREATE TABLE [User] (Id INTEGER PRIMARY KEY, UserName TEXT NOT NULL, Password TEXT NOT NULL);
INSERT INTO [User] VALUES (1, 'admin', 'admin123'), (2, 'kasiyer', 'kasa42');

CREATE TABLE ProductGroup (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL);
INSERT INTO ProductGroup VALUES (1, 'Ana Yemekler'), (2, 'İçecekler');

CREATE TABLE Product (Id INTEGER PRIMARY KEY, ProductGroupId INTEGER NOT NULL, Name TEXT NOT NULL, Price REAL NOT NULL);
INSERT INTO Product VALUES (1, 1, 'Adana Kebap', 320.0), (2, 1, 'Lahmacun', 90.0), (3, 2, 'Ayran', 35.0);

CREATE TABLE Choice1 (Id INTEGER PRIMARY KEY, ProductId INTEGER NOT NULL, Name TEXT NOT NULL, Price REAL NOT NULL);
INSERT INTO Choice1 VALUES (1, 1, 'Acılı', 0.0), (2, 1, 'Acısız', 0.0), (3, 3, 'Büyük Boy', 10.0);
