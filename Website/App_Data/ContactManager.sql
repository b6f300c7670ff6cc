-- The contact manager's database; the store provider builds ContactManager.db from this file when it is new.
-- ID is INT, not INTEGER: Mono.Data.Sqlite reads INTEGER columns as Int64 and the model's key is Int32.
CREATE TABLE Contacts (
    ID INT NOT NULL PRIMARY KEY,
    FirstName NVARCHAR(50) NOT NULL,
    LastName NVARCHAR(50) NOT NULL,
    Phone NVARCHAR(50) NOT NULL,
    Email NVARCHAR(255) NOT NULL
);

INSERT INTO Contacts (ID, FirstName, LastName, Phone, Email) VALUES
    (1, 'Alice', 'Green', '555-1212', 'alice@example.com'),
    (2, 'Danny', 'Smith', '555-3434', 'danny@example.com'),
    (3, 'Mary', 'Jones', '555-9090', 'mary@example.org'),
    (4, 'Jane', 'Doe', '555-7878', 'jane@example.com'),
    (5, 'Sean', 'O''Brien', '555-4545', 'sean@example.net');

-- GetContacts(@criteria): EXEC('SELECT * FROM Contacts WHERE ' + @criteria). SQLite has no procedures: the provider
-- keeps each as a row whose definition is an expression giving the SQL to run, the call's parameters bound.
CREATE TABLE __procedures (name TEXT NOT NULL PRIMARY KEY, definition TEXT NOT NULL);
INSERT INTO __procedures (name, definition) VALUES ('GetContacts', '''SELECT * FROM Contacts WHERE '' || @criteria');
