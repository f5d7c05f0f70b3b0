-- Rows the program needs, loaded after ApplicationContext has created the schema.
-- Each table is filled in id order, so identity ids come out 1, 2, 3...

INSERT INTO role (name) VALUES ('Администратор'), ('Кассир');

INSERT INTO worker (lastname, firstname, patronymic, birth, roleid, login, password, phone, email) VALUES
('Иванов', 'Иван', 'Иванович', '1985-03-12', 1, 'admin', 'admin', '79001234567', 'admin@mail.ru'),
('Петрова', 'Анна', 'Сергеевна', '1992-07-25', 2, 'cashier', 'cashier', '79007654321', 'cashier@mail.ru');

INSERT INTO station (name) VALUES ('Москва'), ('Санкт-Петербург'), ('Казань'), ('Нижний Новгород');

INSERT INTO train (namecarrier) VALUES ('Северный экспресс'), ('Невский экспресс'), ('Волжский экспресс');

-- Each route's own departure and arrival clock times, written with +00: the pages show the stored clock as it is; datecome is the number of days from departure to arrival.
INSERT INTO trainstation (trainid, departurestation, targetstation, timestart, timefinish, datecome) VALUES
(1, 1, 2, '2026-01-01 08:00:00+00', '2026-01-01 12:00:00+00', 0),
(2, 1, 2, '2026-01-01 08:00:00+00', '2026-01-01 16:00:00+00', 0),
(1, 2, 1, '2026-01-01 18:00:00+00', '2026-01-01 22:00:00+00', 0),
(3, 1, 3, '2026-01-01 21:30:00+00', '2026-01-02 09:30:00+00', 1),
(3, 3, 1, '2026-01-01 20:00:00+00', '2026-01-02 08:00:00+00', 1),
(2, 1, 4, '2026-01-01 07:00:00+00', '2026-01-01 11:00:00+00', 0);

-- The class names are the ones ChooseSeatWagonPage sorts the wagons by ('C' is Latin).
INSERT INTO classofwagon (name, cost) VALUES ('C', 900), ('Плацкарт', 1500), ('Купе', 2500), ('СВ', 4000), ('Люкс', 7000);

INSERT INTO classofservice (name) VALUES ('Эконом'), ('Стандарт'), ('Бизнес'), ('Первый');

INSERT INTO wagon (classofserviceid, classofwagonid) VALUES
(1, 1), (1, 2), (2, 3), (3, 4), (4, 5), (1, 2), (2, 3);

INSERT INTO trainwagon (trainstationid, wagonid, seats) VALUES
(1, 1, 60), (1, 3, 36), (1, 4, 18),
(2, 2, 54), (2, 5, 8),
(3, 1, 60), (3, 3, 36),
(4, 6, 54), (4, 7, 36), (4, 4, 18),
(5, 6, 54), (5, 7, 36),
(6, 1, 60), (6, 2, 54);

INSERT INTO service (name) VALUES ('Питание'), ('Бельё'), ('Wi-Fi');

INSERT INTO wagonservice (wagonid, serviceid, cost) VALUES
(3, 2, 200), (4, 1, 500), (4, 2, 200), (5, 1, 800), (5, 3, 100), (6, 2, 150), (7, 1, 400), (7, 2, 200);

INSERT INTO humantype (name) VALUES ('Взрослый'), ('Ребёнок'), ('Младенец');

INSERT INTO documenttype (name) VALUES ('Паспорт РФ'), ('Свидетельство о рождении'), ('Заграничный паспорт');

INSERT INTO citizenship (name) VALUES ('Россия'), ('Беларусь'), ('Казахстан');

INSERT INTO exemption (name, discount) VALUES ('Студенческая', 25), ('Пенсионная', 30), ('Многодетная семья', 50);
