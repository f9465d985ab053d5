CREATE TABLE Table_1 (id int, name nvarchar(50), value1 int);
